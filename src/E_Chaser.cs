/*
 * Runs a four-leg diamond, with a shake before each leg and width and height scaling the legs,
 * then waits the standard interval.
 */
using DG.Tweening;
using SYLELIX;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Ease = DG.Tweening.Ease;

public class E_Chaser : E_Behaviour
{
	public float width = 1;
	public float height = 1;

	protected override void InitializeMovement()
	{
		int speed = 700;
		float boundary = WIDTH * 0.7f;
		float amplitude = 235;
		
		float stopTime1 = 1f;
		float stopTime2 = 1f;

		Ease curve = Ease.InOutQuad;
		
		Begin(0.3f);
		ShakeX(amount: 1f);
		Move(new Vector2(boundary * width, amplitude * height), speed, curve);
		Wait(stopTime1);
		ShakeX(amount: 1f);
		Move(new Vector2(-boundary * width, amplitude * height), speed, curve);
		Wait(stopTime2);
		ShakeX(amount: 1f);
		// The last two legs negate the first two: (b,a), (-b,a), (b,-a), (-b,-a). They sum to
		// zero, so each loop ends where it began.
		Move(-new Vector2(-boundary * width, amplitude * height), speed, curve);
		Wait(stopTime1);
		ShakeX(amount: 1f);
		Move(-new Vector2(boundary * width, amplitude * height), speed, curve);

		End();
	}
}
