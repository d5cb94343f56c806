using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SYLELIX
{
	/// <summary>
	/// Small UI animations. They run per frame on scaled time on the animated object, so they pause
	/// while it is inactive; a new animation of the same kind on an object ends the old one first.
	/// </summary>
	public static class Animations
	{
		const float WobbleDuration = 0.5f;

		/// <summary>
		/// Counts the whole number shown in text from one value to another, written with format. A Text
		/// that is not on screen gets the end value at once.
		/// </summary>
		public static void ScrollValue(Text text, float to, float from, float duration, float delay, string format)
		{
			Action<float> step = p => text.text = string.Format(format, Mathf.RoundToInt(Mathf.Lerp(from, to, p)));
			if (text.gameObject.activeInHierarchy && duration > 0) Driver.Run(text.gameObject, "scroll", delay, duration, step);
			else step(1);
		}

		/// <summary>
		/// Shakes target's scale by strength (a fraction of its size) vibrato times over half a second,
		/// dying away with the given power, and leaves it at its scale of rest.
		/// </summary>
		public static void Wobble(Transform target, float strength, int vibrato, int damping)
		{
			// A running wobble is ended first, so its scale of rest is the one read here.
			Driver.Stop(target.gameObject, "wobble");
			var rest = target.localScale;
			Driver.Run(target.gameObject, "wobble", 0, WobbleDuration, p =>
				target.localScale = rest * (1 + strength * Mathf.Sin(p * vibrato * 2 * MathF.PI) * Mathf.Pow(1 - p, damping)));
		}

		/// <summary>
		/// Slides the target in from the given side of the screen after delay over inTime, keeps it
		/// there for stay, then slides it back out over outTime; steps appended to the returned
		/// sequence run after that.
		/// </summary>
		public static TSequence SlideInOut(this Transform target, UITransition from, float stay, float delay, float inTime, float outTime)
		{
			var rest = TweenPosition.Get(target);
			var away = rest + new Vector3(Screen.width, 0, 0);
			TweenPosition.Set(target, away);
			return Sequencer.Sequence()
				.Wait(delay)
				.Append(() => { Slide(target, rest, inTime, Easings.Functions.QuadraticEaseOut); }, inTime + stay)
				.Append(() => { Slide(target, away, outTime, Easings.Functions.QuadraticEaseIn); }, outTime);
		}

		static void Slide(Transform target, Vector3 to, float duration, Easings.Functions method)
		{
			if (target != null) TweenPosition.Begin(target.gameObject, duration, to).method = method;
		}

		/// <summary>Runs the animations of one object, each a step taking progress 0..1.</summary>
		sealed class Driver : MonoBehaviour
		{
			sealed class Job
			{
				public float delay, duration, time;
				public Action<float> step;
			}

			readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();

			/// <summary>Ends the job running under key (its step gets 1), then starts step.</summary>
			public static void Run(GameObject go, string key, float delay, float duration, Action<float> step)
			{
				Stop(go, key);
				go.GetOrAddComponent<Driver>().jobs[key] = new Job { delay = delay, duration = duration, step = step };
			}

			/// <summary>Ends the job running under key, if any; its step gets 1.</summary>
			public static void Stop(GameObject go, string key)
			{
				var driver = go.GetComponent<Driver>();
				Job old;
				if (driver == null || !driver.jobs.TryGetValue(key, out old)) return;
				driver.jobs.Remove(key);
				old.step(1);
			}

			void Update()
			{
				// The driver stays on its object after its last job; an idle one copies nothing.
				if (jobs.Count == 0) return;
				foreach (var pair in jobs.ToList())
				{
					var job = pair.Value;
					job.time += Time.deltaTime;
					if (job.time < job.delay) continue;
					float p = Mathf.Clamp01((job.time - job.delay) / job.duration);
					if (p >= 1) jobs.Remove(pair.Key);
					job.step(p);
				}
			}
		}
	}
}
