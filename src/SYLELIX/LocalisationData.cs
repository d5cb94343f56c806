using System;
using System.Collections.Generic;
using System.Globalization;

namespace SYLELIX
{
	/// <summary>
	/// Localisation table asset (Resources/LocalisationData): the language codes with their names,
	/// and per key one value per language, in the order of the codes.
	/// </summary>
	public class LocalisationData : SingletonSO<LocalisationData>
	{
		public List<string> languages = new List<string>();
		public List<string> languageNames = new List<string>();
		public List<Entry> entries = new List<Entry>();

		[Serializable]
		public class Entry
		{
			public string key;
			public List<string> values = new List<string>();

			/// <summary>The value for a language code; the key when there is none.</summary>
			public string Get(string languageCode)
			{
				int i = Instance.languages.IndexOf(languageCode);
				return i >= 0 && i < values.Count && !string.IsNullOrEmpty(values[i]) ? values[i] : key;
			}
		}

		public List<Entry> Entries { get { return entries; } }

		/// <summary>The entry for a key, or null.</summary>
		public Entry Get(string key)
		{
			return entries.Find(e => e.key == key);
		}

		/// <summary>The device's language as a two-letter code, such as "en".</summary>
		public string SystemLanguageCode()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		public bool LanguageExists(string code)
		{
			return languages.Contains(code);
		}

		/// <summary>The language's display name; the code when it has none.</summary>
		public string LanguageName(string code)
		{
			int i = languages.IndexOf(code);
			return i >= 0 && i < languageNames.Count ? languageNames[i] : code;
		}
	}
}
