/*
 * At start, when the screen's height-to-width ratio exceeds the reference's, the scaler's
 * reference height is raised to match the screen and the width is kept. For example, reference
 * 720×1280 on a 1080×2340 screen becomes 720×1560. In the editor the gizmo copies the scaler's
 * current reference resolution back into this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSizeSetter : MonoBehaviour {

	[SerializeField] CanvasScaler Scaler;
	[SerializeField] Vector2 ReferenceResolution;
	// Use this for initialization
	void Start () 
	{
		float refRatio = ReferenceResolution.y / ReferenceResolution.x;
		float ratio = (float)Screen.height / (float)Screen.width;
		print (Screen.width + " " + Screen.height + " " + ratio);

		if (ratio > refRatio) 
		{
			Scaler.referenceResolution = new Vector2 (ReferenceResolution.x, ReferenceResolution.x * ratio);
		}
	}

	void OnDrawGizmos()
	{
				if (!Application.isPlaying) {
						Scaler = GetComponent<CanvasScaler> ();
						ReferenceResolution = Scaler.referenceResolution;
				}
		}
}
