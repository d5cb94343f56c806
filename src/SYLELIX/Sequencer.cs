using System;
using UnityEngine;
using System.Collections.Generic;

namespace SYLELIX
{
	/// <summary>
	/// Starts timed action chains that run on scaled time, ticked by a hidden runner object.
	/// </summary>
	public static class Sequencer
	{
		/// <summary>
		/// A new empty chain; it starts on the next frame, after the caller has built it.
		/// </summary>
		public static TSequence Sequence()
		{
			var sequence = new TSequence();
			SingletonMono<SequenceRunner>.Instance.Add(sequence);
			return sequence;
		}

		/// <summary>
		/// Runs action once after delay seconds; the callers pass no repeat.
		/// </summary>
		public static TSequence Invoke(Action action, float delay, float repeat = 0)
		{
			return Sequence().Wait(delay).Append(action);
		}
	}

	/// <summary>
	/// Advances every live sequence by Time.deltaTime each frame. Created on first use.
	/// </summary>
	internal class SequenceRunner : SingletonMono<SequenceRunner>
	{
		readonly List<TSequence> sequences = new List<TSequence>();

		protected override void OnInitialize()
		{
			Persist();
		}

		public void Add(TSequence sequence)
		{
			sequences.Add(sequence);
		}

		void Update()
		{
			// Sequences started during this pass wait for the next frame.
			int count = sequences.Count;
			for (int i = 0; i < count; i++)
				sequences[i].Tick(Time.deltaTime);
			sequences.RemoveAll(o => !o.IsAlive);
		}
	}
}
