/*
 * Waits for its on-screen timing plus delay, fades to 0.3 alpha, and holds.
 */
using UnityEngine;

public class E_Invisible : E_Behaviour
{
	public float delay;
	
	protected override void InitializeMovement()
	{
		Begin(delay);
		Disappear();
		Wait(1000);
	}
}
