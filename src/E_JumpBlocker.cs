/*
 * Makes jumpCount hops toward the far side and then jumpCount hops back, alternating the vertical
 * direction. Each hop is fitted to the jump window of the animation cycle. Cycle turns the
 * collider off while the enemy is airborne.
 */
using DG.Tweening;
using SYLELIX;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class E_JumpBlocker : E_Behaviour
{
	private BoxCollider m_BoxCollider;
	private SkeletonAnimation m_Spine;

	float m_Timer;
	float m_TimeMin = 0.33f;
	float m_TimeMax = 1.4333f;
	float m_Duration = 1.533f;
	
	public float height;
	public float Speed = 1;
	
	public int jumpCount = 1;
	public float amount = 0.7f;

	protected override void InitializeMovement()
	{
		m_BoxCollider = GetComponent<BoxCollider>();
		m_Spine = GetComponentInChildren<SkeletonAnimation>();
		// Speed scales both the Spine animation and TimeScale, so the queued waits and moves stay
		// in step with the animation.
		m_Spine.timeScale = TimeScale = Speed;

		bool startInRightLane = transform.position.x > 0;
		
		int curr = 1;

		float amplitude = 235;

		// With jumpTime 1.1033, offset 0.33 and wait about 0.0997, one hop totals 1.533s, the
		// length of m_Duration.
		float jumpTime = m_TimeMax - m_TimeMin;
		float offset = m_TimeMin;
		float wait = m_Duration - jumpTime - offset;
		for (int i = 0; i < jumpCount; i++)
		{
			Wait(offset);

			var x = WIDTH * amount * (startInRightLane ? -1 : 1);
			
			Vector2 p = new Vector2(x, curr * amplitude * height);
			curr *= -1;

			// Random.Range with ints excludes the maximum, so this picks sound 1 or 2.
			PlaySound($"JUMP BLOCKER {UnityEngine.Random.Range(1, 3)}");
			Move(p, GetMoveSpeed(p.magnitude, jumpTime), Ease.OutQuad);
			ScreenShake(0.33f);
			Wait(wait);
		}

		for (int i = 0; i < jumpCount; i++)
		{
			Wait(offset);

			var x = -WIDTH * amount * (startInRightLane ? -1 : 1);

			Vector2 p = new Vector2(x, curr * amplitude * height);
			curr *= -1;

			PlaySound($"JUMP BLOCKER {UnityEngine.Random.Range(1, 3)}");
			Move(p, GetMoveSpeed(p.magnitude, jumpTime), Ease.OutQuad);
			ScreenShake(0.33f);
			Wait(wait);
		}
	}
	
	private void Cycle()
	{
		var dt = m_Spine.timeScale * Time.deltaTime;

		m_Timer += dt;

		if (m_Timer >= m_Duration)
		{
			m_Timer = 0;
		}
		
		// The collider is off between 0.33 and 1.4333 of each 1.533 cycle.
		m_BoxCollider.enabled = !(m_Timer > m_TimeMin && m_Timer < m_TimeMax);
	}

	private void Update()
	{
		Cycle();
	}
}
