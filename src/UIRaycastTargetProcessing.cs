/*
 * Runs in edit mode too, gathering every Graphic under all canvases when its list is empty, then
 * each frame turning raycasts off for Text and on for graphics with a Button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIRaycastTargetProcessing : MonoBehaviour
{
	public List<Graphic> Graphics = new List<Graphic>();
	public List<Canvas> Canvases = new List<Canvas> ();

	// Update is called once per frame
	void Update () 
	{
		if (Graphics.Count == 0) 
		{
			Canvases = new List<Canvas> (GameObject.FindObjectsOfType<Canvas> ());
			foreach (var item in Canvases)
			{
				Graphics.AddRange(item.GetComponentsInChildren<Graphic> (true));
			}
		}

		foreach (var graphic in Graphics) 
		{
			if (graphic.GetType () == typeof(Text)) {
				graphic.raycastTarget = false;
			}

			// Checked after the Text rule, so a Text with a Button stays a target.
			if (graphic.GetComponent<Button> () != null) {
				graphic.raycastTarget = true;
			}
		}
	}
}
