using UnityEngine;
using UnityEngine.UI;

namespace SYLELIX
{
	/// <summary>
	/// Plays the sound named key when the object's Button is clicked.
	/// </summary>
	public class AudioPlay : MonoBehaviour
	{
		public string key;
		bool hooked;

		void OnEnable()
		{
			var button = GetComponent<Button>();
			if (hooked || button == null) return;
			hooked = true;
			button.onClick.AddListener(() => { if (this != null && !string.IsNullOrEmpty(key)) Audio.Play(key); });
		}
	}
}
