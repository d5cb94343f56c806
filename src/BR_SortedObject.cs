/*
 * Ties an object's draw order in the "Game" sorting layer to its vertical position, so objects
 * lower on screen draw in front. It uses the SpriteRenderer when one exists and is enabled.
 * Otherwise it falls back to a SortingOrder created during calibration. It recalculates every
 * Update unless IsPaused, and in the editor from OnDrawGizmos.
 */
using UnityEngine;

public class BR_SortedObject : MonoBehaviour 
{
	[SerializeField][HideInInspector] SortingOrder so;
	[SerializeField] SpriteRenderer sr;
	[SerializeField][HideInInspector] bool didInit;
	public float Offset;

	[SerializeField][HideInInspector] public bool IsPaused;

	void Init()
	{
		if (didInit) return;
		didInit = true;
		Calibrate ();
	}
	void Awake () 
	{
		Init ();
	}
	void Calibrate()
	{
		if (sr == null) 
		{
			sr = GetComponentInChildren<SpriteRenderer> ();
		} 
		if (sr == null || !sr.enabled)
		{
			if (so == null)
			{
				so = SortingOrder.Begin(gameObject, SortingMode.Default);
			}
		}
	}
	void CalibrateSortingOrder () 
	{
		if (sr != null && sr.enabled)
		{
			sr.sortingLayerName = "Game";
			sr.sortingOrder = GetSortingOrder ();
		}
		else if (so != null)
		{
			so.SetSortingOrder(GetSortingOrder(), "Game");
		}
	}
	void OnDrawGizmos () 
	{
		if (!Application.isPlaying)
		{
			Calibrate ();
			CalibrateSortingOrder ();
		}
		if (enabled)
		{
			Gizmos.DrawWireCube(new Vector3(transform.position.x, -GetSortingOrder(), 0), 10 * Vector3.one);
		}
	}
	void Update () 
	{
		if (IsPaused) return;
		CalibrateSortingOrder ();
	}
	int GetSortingOrder () 
	{
		float height = 0;
		if (sr != null && sr.sprite != null)
		{
			height = sr.bounds.size.y / 2f;
		}
		// Uses the sprite's bottom edge. For example, y 5.4, half-height 0.5 and Offset 0 give
		// -(int)4.9 = -4. A lower y gives a higher order.
		return -(int)(transform.position.y-height+Offset);
	}
}
