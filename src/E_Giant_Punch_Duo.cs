/*
 * In the editor, when exactly two E_HandSlam children exist, places them at plus and minus WIDTH/2
 * times width on x, which is ±415 at width 1.
 */
using UnityEngine;

public class E_Giant_Punch_Duo : MonoBehaviour
{
	E_HandSlam[] enemies;

	public float width = 1;
	
	void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			enemies = GetComponentsInChildren<E_HandSlam>();
			
			if (enemies.Length == 2)
			{
				E_HandSlam a = enemies[0];
				E_HandSlam b = enemies[1];
			
			
				a.transform.localPosition = new Vector3(-E_Behaviour.WIDTH / 2 * width, 0, 0);
				b.transform.localPosition = new Vector3(E_Behaviour.WIDTH / 2 * width, 0, 0);
			}			
		}
	}
}
