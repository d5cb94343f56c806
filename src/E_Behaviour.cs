/*
 * Base class for scripted enemies. A subclass overrides InitializeMovement to queue moves, waits,
 * callbacks and fades onto a single looping DOTween sequence. That sequence is built once and left
 * paused, and Reset restarts it from the beginning. In the editor, OnDrawGizmos runs the same
 * InitializeMovement, but Move records MovementData instead of tweening, and the gizmos draw that
 * path. TimeScale divides every move time and wait, and Target is the transform that actually
 * moves.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SYLELIX;
using UnityEngine;
using Ease = DG.Tweening.Ease;
using Random = UnityEngine.Random;

public abstract class E_Behaviour : MonoBehaviour
{
	[Serializable]
	public struct MovementData
	{
		public Vector3 Amount;
		public float Duration;
	}

	public static float WIDTH = 830;
	
	public static float HEIGHT = 330;
	
	protected Sequence seq;
	
	/// <summary>
	/// Adds up the absolute distance per second of each recorded movement, treating a zero duration
	/// as 1. For example, (300,0,0) over 2s adds (150,0,0). Movements are only recorded in edit
	/// mode.
	/// </summary>
	public Vector3 MoveAmount
	{
		get
		{
			Vector3 amount = Vector3.zero;
			
			foreach (var m in m_Movements)
				amount += m.Amount.Abs() / (m.Duration > 0 ? m.Duration : 1);

			return amount;
		}
	}

	[SerializeField] List<MovementData> m_Movements = new List<MovementData>();

	Transform m_Target;
	
	public Transform Target
	{
		// When no target is set, the object moves itself.
		get { return m_Target == null ? transform : m_Target; }
		set { m_Target = value; }
	}

	protected float INTERVAL = 3f;
	
	[HideInInspector] public float TimeScale = 1;

	protected bool useVirtualHeight;
	protected bool useShadowHeight;

	BoxCollider m_Collider;
	BR_ShadowCaster m_Shadow;

	public bool invisible;

	public virtual void Reset()
	{
		INTERVAL = SingletonSO<BRConfig>.Instance.enemyMovementInterval;

		Init();
		
		if (seq != null)
			seq.Restart();
	}

	protected virtual void Start()
	{
		Reset();
	}

	protected virtual void LateUpdate()
	{
		if (useVirtualHeight)
		{
			float height = Target.transform.localPosition.y;
		
			// The collider works only while Target's local height is below the collider's y size.
			// With a size of 100 and a start height of 700, it stays off until the drop passes
			// under 100.
			m_Collider.enabled = height < m_Collider.size.y;

			if (useShadowHeight)
				m_Shadow.height = height;
		}
	}

	protected virtual void InitializeMovement()
	{
		
	}
	
	protected virtual void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			// The list is cleared before each gizmo pass so that recorded moves do not pile up
			// across repaints.
			m_Movements.Clear();
			
			InitializeMovement();

			Gizmos.color = Color.magenta;

			if (m_Movements.Count >= 1)
			{
				Vector3 place = Target.position;
				
				foreach (var m in m_Movements)
				{
					Vector3 dest = place + m.Amount;
						
					Gizmos.DrawLine(place, dest);
					Gizmos.DrawWireCube(dest, Vector3.one * 50);
					
					place = dest;
				}
			}
		}
	}

	bool didInit;

	void Init()
	{
		if (!Application.isPlaying)
			return;
		
		if (didInit) return;
		didInit = true;
		
		seq = DOTween.Sequence();

		InitializeMovement();

		// The sequence loops forever and is paused here. Reset calls Restart right after Init,
		// which plays it from the start.
		seq.SetLoops(-1);
		seq.Pause();

		if (useVirtualHeight)
		{
			m_Collider = GetComponentInChildren<BoxCollider>();
			m_Shadow = GetComponentInChildren<BR_ShadowCaster>();
		}
	}

	public float GetMoveTime(float amount, float speed)
	{
		// time = |amount / speed / TimeScale|. For example, 600 units at speed 300 with TimeScale
		// 2 takes 1s.
		return Mathf.Abs(amount / speed / TimeScale);
	}
	
	public float GetMoveSpeed(float amount, float time)
	{
		return Mathf.Abs(amount / time);
	}
	
	public float MoveByX(
		float x,
		float speed = 300,
		Ease method = Ease.Linear,
		bool debugDraw = true)
	{
		return Move(new Vector3(x, 0, 0), speed, method, debugDraw);
	}

	public float MoveByY(
		float y,
		float speed = 300,
		Ease method = Ease.Linear,
		bool debugDraw = true)
	{
		return Move(new Vector3(0, y, 0), speed, method, debugDraw);
	}
	
	public float ShakeX(
		float amount,
		float postWait = 0.3f)
	{
		var result = 0f;

		int speed = 300;
		
		int distance = 20;
		// Three left-right pairs shrink to 20, 10 and about 6.67 times amount. At speed 300 and
		// amount 1, this returns about 0.244s of move time. The returned total does not include
		// postWait.
		for (int i = 0; i < 3; i++)
		{
			result += MoveByX(
				-amount * distance / (i+1), 
				speed,
				debugDraw: false);
			result += MoveByX(
				amount * distance / (i+1), 
				speed, 
				debugDraw: false);
		}

		if (postWait > 0)
			Wait(postWait);

		return result;
	}
	
	public float ShakeY(
		float amount,
		float postWait = 0.3f)
	{
		var result = 0f;

		int speed = 300;
		
		int distance = 20;
		for (int i = 0; i < 3; i++)
		{
			result += MoveByY(
				-amount * distance / (i+1), 
				speed,
				debugDraw: false);
			result += MoveByY(
				amount * distance / (i+1), 
				speed, 
				debugDraw: false);
		}

		if (postWait > 0)	
			Wait(postWait);

		return result;
	}

	public void Disappear(float delay = 0.3f)
	{
		// Disappear fades to alpha 0.3, not to 0.
		Fade(0.3f, 0.3f, delay);
	}
	
	public void Appear(float delay = 0)
	{
		Fade(0.3f, 1, delay);
	}

	public void Fade(float duration = 0.3f, float alpha = 1, float delay = 0)
	{
		// The fade is scheduled through Sequencer from a callback, so the sequence moves on at
		// once and does not wait for the fade. The destroyed check stops a delayed fade from
		// touching a removed object.
		seq.AppendCallback(() =>
			Sequencer.Invoke(() =>
			{
				if (!m_Destroyed)
				{
					var tween = TweenAlpha.Begin(gameObject, duration, alpha);
					tween.method = Easings.Functions.SineEaseInOut;
				}
			}, delay, 0));
	}

	bool m_Destroyed;
	void OnDestroy()
	{
		m_Destroyed = true;
		seq.Kill();
	}

	public void End()
	{
		if (Application.isPlaying)
			Wait(INTERVAL);
	}

	public void Begin(float delay = 0, bool useParent = false)
	{
		if (Application.isPlaying)
		{
			if (SingletonMono<App>.Instance.game != null && SingletonMono<App>.Instance.game.isStarted)
			{
				// The wait is the vertical distance from this object (or its parent) to the
				// player, minus half of camera offset plus screen height, divided by game speed,
				// plus delay. A diff of 1000, a speed of 500 and a delay of 0.3 gives 2.3s. A
				// negative result adds no wait, because Wait skips values of zero or less.
				var diff = (useParent ? transform.parent : transform).position.y - SingletonMono<App>.Instance.game.player.transform.position.y - (SingletonSO<BRConfig>.Instance.cameraOffset + Constants.SCREEN_SIZE.y) / 2;
				var t = (diff / SingletonSO<BRConfig>.Instance.gameSpeed) + delay;

				Wait(t);
			}
		}
	}

	public float Wait(float delay)
	{
		if (Application.isPlaying)
		{
			// The interval is scaled by TimeScale, but the unscaled delay is what gets returned.
			if (delay > 0)
				seq.AppendInterval(delay / TimeScale);
		}

		return delay;
	}

	public void Callback(Action callback, float delay = 0)
	{
		if (Application.isPlaying)
		{
			seq.AppendCallback(() => Sequencer.Invoke(callback, delay));
			seq.AppendInterval(0.01f);
		}
	}

	public float PlayerProximity()
    {
		if (BR_Player.player != null)
		{
			var dist = 1410f;
			// Returns 1 at the player and 0 at 1410 units or beyond, falling off with squared
			// distance: at 705 units the result is 1 - 0.25 = 0.75.
			return 1f - Mathf.Clamp01((transform.position - BR_Player.player.transform.position).sqrMagnitude / Util.Squared(dist));
		}

		return 0f;
    }

	public void PlaySound(string name, float delay = 0)
    {
		Callback(() => 
        {
			var vol = PlayerProximity();
			Audio.Play(name).SetVolume(vol);
		}, delay);
    }

	public void ScreenShake(float amount = 1, bool playSound = true)
	{
		Callback(() =>
		{
			var vol = PlayerProximity();
			if (playSound)
				Audio.Play("HAND PUNCH").SetVolume(vol * amount);
			
			MagicalFX.CameraEffect.Shake(Random.insideUnitSphere * 35 * amount * vol);
		});
	}

	public float Move(
		Vector2 amount,
		float speed = 300,
		Ease method = Ease.Linear,
		bool debugDraw = true)
	{
		float time = GetMoveTime(amount.magnitude, speed);

		if (Application.isPlaying)
		{
			// Invisible enemies fade out before, and back in after, any move longer than 0.3s.
			if (invisible && time > 0.3f)
				Disappear();

			seq.Append(Target.DOBlendableMoveBy(amount, time).SetEase(method));

			if (invisible && time > 0.3f)
				Appear();
		}
		else if (debugDraw)
		{
			// In edit mode the move is only recorded when debugDraw is set. The shakes pass false,
			// so the gizmo path leaves out their jitter.
			m_Movements.Add(new E_Behaviour.MovementData()
			{
				Amount = amount,
				Duration = time
			});
		}

		return time;
	}
}
