using System;
using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// Per-clip or per-source audio settings; volume and pitch are multipliers, 1 by default.
	/// </summary>
	[Serializable]
	public class AudioData
	{
		public string key;
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
	}
}
