/*
 * Leaves alternating footprints while started: Update adds speed-scaled time, and each time it
 * reaches interval, Step picks a foot, plays its sound if enabled in config, and spawns a pooled
 * copy of that foot's sprite under spawnParent. Each copy stays for the configured time, fades to
 * zero alpha, then returns to the pool.
 */
using UnityEngine;
using DG.Tweening;
using SYLELIX;

public class BR_Player_Footsteps : MonoBehaviour
{
	public SpriteRenderer left;
	public SpriteRenderer right;
	public AudioClip leftAudio;
	public AudioClip rightAudio;
	public Transform spawnParent;
	public float interval;
	public float offset;
	public float shadowDelay;
	public float speed = 1;
	public bool reverse;
	float m_timer;
	bool m_left;
	bool m_started;

	public void Reset()
	{
		m_started = true;
	}

	public void Stop()
	{
		m_started = false;
	}

	void Update()
	{
		if (m_started && interval > 0)
		{
			m_timer += Time.deltaTime * speed;
			if (m_timer >= interval)
			{
				// Resetting to zero drops any overshoot past interval.
				m_timer = 0;
				Step();
			}
		}
	}
	void Step()
	{
		// With reverse set, the same m_left state picks the opposite foot.
		if (!reverse ? m_left : !m_left)
		{
			SpawnStep(left);
			if (SingletonSO<BRConfig>.Instance.footstepSoundsEnabled) Audio.Play(leftAudio.name);
		}
		else
		{
			SpawnStep(right);
			if (SingletonSO<BRConfig>.Instance.footstepSoundsEnabled) Audio.Play(rightAudio.name);
		}
		m_left = !m_left;
	}
	void SpawnStep(SpriteRenderer sr)
	{
		// The alpha is saved before fading so the clone can be restored to it after despawning.
		float alpha = sr.color.a;
		SpriteRenderer clone = PoolingUtils.Spawn(sr, spawnParent);
		clone.transform.Copy(sr.transform);
		var delayed = TweenAlpha.Begin(clone.gameObject, SingletonSO<BRConfig>.Instance.footstepFadeTime, 0);
		delayed.delay = SingletonSO<BRConfig>.Instance.footstepStayTime;
		delayed.SetOnFinished(() =>
		{
			PoolingUtils.Despawn(clone);
			clone.color = clone.color.SetAlpha(alpha);
		});
	}
}
