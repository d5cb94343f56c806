/*
 * Looks up display strings for the current language and handles switching languages. Entries come
 * from the LocalisationData singleton, and a string with no entry is returned unchanged. On
 * initialisation, every Text under any Canvas is handed to LocalisedText.Begin. The language is
 * then chosen from the device or from the saved preference, and OnLanguageChanged is raised for
 * subscribers whenever it actually changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SYLELIX;

namespace SYLELIX
{
    public class Localisation : SingletonMono<Localisation>
    {
        [SerializeField]
        bool EnableLog = true;
        [SerializeField]
        bool AutoSetDeviceLanguage = true;

        /// <summary>
        /// Starts as "en", so picking "en" at start-up neither raises the event nor writes the
        /// preference.
        /// </summary>
        string currentLanguage = "en";
        public System.Action OnLanguageChanged;

        public static string CurrentLanguage { get { return Instance.currentLanguage; } }

        public static void SetLanguage(string code)
        {
            Instance.setLanguage(code);
        }

        public static string Get(string value)
        {
            var entry = Data.Get(value);
            if (entry != null) return entry.Get(CurrentLanguage);
            return value;
        }

        /// <summary>
        /// Clears the entries held by the shared LocalisationData.
        /// </summary>
        public static void Reset()
        {
            Data.Entries.Clear();
        }

        public static void Log(string text)
        {
            if (Instance.EnableLog)
                Debug.Log("[Localisation] " + text);
        }

        #region Setup

        public static LocalisationData Data
        {
            get
            {
                return SingletonSO<LocalisationData>.Instance;
            }
        }
        #endregion

        protected override void OnInitialize()
        {
            foreach(Text text in GetTextFields())
                InitReference(text);

            // With AutoSetDeviceLanguage off, the saved choice under "LANGUAGE" is used, with "en"
            // when none is saved.
            if (AutoSetDeviceLanguage)
                setLanguage(Data.SystemLanguageCode());
            else
                setLanguage(PlayerPrefs.GetString("LANGUAGE", "en"));
        }

        /// <summary>
        /// The call is ignored when the code matches the current language, is null or empty, or is
        /// not known to Data; only a real change is saved and announced.
        /// </summary>
        void setLanguage(string code)
        {
            if (currentLanguage != code)
                if (!string.IsNullOrEmpty(code))
                    if(Data.LanguageExists(code))
                    {
                        currentLanguage = code;
                        PlayerPrefs.SetString("LANGUAGE", code);
                        if(OnLanguageChanged != null) OnLanguageChanged();
                        Log("Language Changed: " + Data.LanguageName(code));
                    }
        }
        
        
        void InitReference(Text text)
        {
            if(Application.isPlaying)
                LocalisedText.Begin(text);
        }

        /// <summary>
        /// Includes Text components on inactive objects under each canvas.
        /// </summary>
        List<Text> GetTextFields()
        {
            List<Text> list = new List<Text>();
            var canvases = FindObjectsOfType<Canvas>();
            foreach (Canvas canvas in canvases)
                foreach (Text text in canvas.GetComponentsInChildren<Text>(true))
                    list.Add(text);
            return list;
        }
    }
}
