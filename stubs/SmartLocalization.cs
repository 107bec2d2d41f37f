// Stand-in for the SmartLocalization plug-in's LanguageManager: reads Resources/Localization/<code>.txt
// (plain Key=Value lines) and raises OnChangeLanguage. A language is loaded from its first use: the
// system's language where a file exists for it, else English.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    string system = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                    if (!instance.Load(system)) { instance.Load("en"); }
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public string LoadedLanguage { get; private set; }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
            {
                Debug.LogError("Language '" + languageCode + "' is not available.");
                return;
            }
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key)
        {
            return key != null && values.TryGetValue(key, out string value) ? value : null;
        }

        bool Load(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (file == null) { return false; }
            values.Clear();
            foreach (string line in file.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0) { values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r'); }
            }
            LoadedLanguage = languageCode;
            return true;
        }
    }
}
