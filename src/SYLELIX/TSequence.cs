using System;
using System.Collections.Generic;
using System.Linq;

namespace SYLELIX
{
	/// <summary>
	/// A chain of steps: each runs its action, then waits its duration before the next one starts.
	/// Made by Sequencer.Sequence(); finished or killed chains are dropped.
	/// </summary>
	public class TSequence
	{
		struct Step
		{
			public Action action;
			public float duration;
		}

		readonly List<Step> steps = new List<Step>();
		int index, runsLeft = 1;
		float time, interval;
		bool started, inInterval;

		internal bool IsAlive { get; private set; }

		internal TSequence()
		{
			IsAlive = true;
		}

		public TSequence Append(Action action, float duration = 0)
		{
			steps.Add(new Step { action = action, duration = duration });
			return this;
		}

		public TSequence Wait(float seconds)
		{
			return Append(null, seconds);
		}

		/// <summary>
		/// After the chain built so far ends, waits interval and runs it again; count is the total
		/// number of runs, -1 forever.
		/// </summary>
		public TSequence Repeat(float interval, int count)
		{
			this.interval = interval;
			runsLeft = count < 0 ? -1 : Math.Max(1, count);
			return this;
		}

		public void Kill()
		{
			IsAlive = false;
		}

		internal void Tick(float deltaTime)
		{
			time += deltaTime;
			while (IsAlive)
			{
				if (inInterval)
				{
					if (time < interval) return;
					time -= interval;
					inInterval = false;
					index = 0;
				}
				if (index >= steps.Count)
				{
					if (runsLeft > 0) runsLeft--;
					if (runsLeft == 0) { Kill(); return; }
					inInterval = true;
					// A run that takes no time at all restarts once per frame, not endlessly.
					if (interval <= 0 && steps.Sum(o => o.duration) <= 0) { time = 0; return; }
					continue;
				}
				var step = steps[index];
				if (!started)
				{
					started = true;
					if (step.action != null) step.action();
				}
				if (time < step.duration) return;
				time -= step.duration;
				started = false;
				index++;
			}
		}
	}
}
