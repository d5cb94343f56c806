using UnityEngine;
using UnityEngine.UI;

namespace SYLELIX
{
	/// <summary>
	/// Keeps a Text translated: its original text is the key, translated now and again on every
	/// Localisation.OnLanguageChanged. A Text without an entry, or one the game has rewritten
	/// since, is left alone.
	/// </summary>
	public class LocalisedText : MonoBehaviour
	{
		Text text;
		string key;
		/// <summary>What this last wrote into the Text.</summary>
		string shown;
		Localisation localisation;

		public static LocalisedText Begin(Text text)
		{
			var localised = text.GetOrAddComponent<LocalisedText>();
			if (localised.text != text)
			{
				localised.text = text;
				localised.key = localised.shown = text.text;
				localised.localisation = Localisation.Instance;
				localised.localisation.OnLanguageChanged += localised.Translate;
			}
			localised.Translate();
			return localised;
		}

		void Translate()
		{
			if (text == null || text.text != shown || Localisation.Data.Get(key) == null) return;
			text.text = shown = Localisation.Get(key);
		}

		void OnDestroy()
		{
			if (localisation != null) localisation.OnLanguageChanged -= Translate;
		}
	}
}
