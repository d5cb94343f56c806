/*
 * Lifts the first child to 700 above its origin, then drops it with InExpo and shakes the screen.
 * Virtual height keeps the collider off until the hand is near the ground and feeds the shadow
 * caster.
 */
using DG.Tweening;
using SYLELIX;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class E_HandSlam : E_Behaviour
{
	public bool dash;

	private float height = 700;
	private float length = 460;

	protected override void InitializeMovement()
	{
		Target = transform.GetChild(0);
		Target.transform.localPosition = new Vector3(0, height, 0);
		
		useVirtualHeight = true;
		useShadowHeight = true;
		
		Vector3 size = GetComponentInChildren<BoxCollider>().size;
		int speed = 700;
    	
    	// A negative delay makes it start sooner than the on-screen timing would: 1.4s sooner for
    	// dash, 0.2s otherwise.
    	Begin(dash ? -1.2f - .2f : -.2f);
	    ShakeX(amount: 1f);
	    MoveByY(-height, speed, Ease.InExpo);
	    ScreenShake(2f);
    	ShakeX(amount: 1f);
    	Wait(1000);
	}
}
