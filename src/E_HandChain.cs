/*
 * In the editor, makes the number of child enemies match count, trimming from the end or adding
 * instances of a prefab loaded from Resources. It then lays the enemies out in a row or column and
 * gives each one an E_Invisible with a staggered delay.
 */
using System.Collections.Generic;
using BR;
using SYLELIX;
using UnityEngine;

public class E_HandChain : MonoBehaviour
{
	public int count = 1;
	public bool reverse;
	public HandDirection direction;

	private float gap = 0.125f;
	
	[SerializeField] [HideInInspector] List<BR_Enemy> enemies = new List<BR_Enemy>();
	
	public void Calibrate()
	{
		var prefab = Resources.Load<BR_Enemy>("Enemy/BaseEnemy");
		
		enemies = new List<BR_Enemy>(GetComponentsInChildren<BR_Enemy>());
		
		if (enemies.Count != count)
		{
			// Extras are destroyed from the end of the list, so the lowest-indexed enemies are the
			// ones kept.
			while (enemies.Count > count)
				DestroyImmediate(enemies.RemoveLast().gameObject);

			while (enemies.Count < count)
			{
				var enemy = Instantiate(prefab);
				
				enemies.Add(enemy);
				enemy.transform.ReparentAndReset(transform);
				enemy.name = enemies.Count.ToString();
			}
		}
		
		enemies.RemoveDestroyedObjects();

		for (int i = 0; i < enemies.Count; i++)
		{
			var enemy = enemies[i];

			// The last enemy disappears first: with three enemies, the delays are 0.9, 0.45 and 0.
			enemy.gameObject.GetOrAddComponent<E_Invisible>().delay = (enemies.Count - i - 1) * 0.45f;
			
			switch (direction)
			{
				case HandDirection.Horizontal:
					// Steps of gap times WIDTH (103.75 units) start at the left edge, -415.
					// Setting reverse mirrors the row to the right.
					var xPos = (-E_Behaviour.WIDTH / 2 + (i * gap * E_Behaviour.WIDTH)) * (reverse ? -1 : 1);
					enemy.transform.localPosition = new Vector3(xPos, 0, 0);
					break;

				case HandDirection.Vertical:
					var x = -E_Behaviour.WIDTH / 2 * (reverse ? -1 : 1);
					// The column is centred on y=0. With count 4, y runs from 155.6 down to
					// -155.6, and x sits on the left edge, or the right edge when reversed.
					var y = (count / 2f - (i+ 0.5f)) * gap * E_Behaviour.WIDTH;
					enemy.transform.localPosition = new Vector3(x, y, 0);
					break;
			}
		}
	}

	void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			Calibrate();
		}
	}
}
