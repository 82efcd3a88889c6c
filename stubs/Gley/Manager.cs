// Replacement for Gley Localization: English text from src/Localization/English.txt, Georgian from the game's own table, language kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GleyLocalization
{
    public interface ILocalizationComponent
    {
        void Refresh();
    }

    public static class Manager
    {
        private const string LanguageKey = "LocalizationLanguage";

        private static Dictionary<string, string> english;
        private static SupportedLanguages currentLanguage;

        static Manager()
        {
            Engine.OnReset += LoadLanguage;
            LoadLanguage();
        }

        /// <summary>
        /// Any language but Unknown reads the English table, and a missing entry gives the WordIDs
        /// name; Gley Localization returns the current language's text.
        /// </summary>
        public static string GetText(WordIDs id)
        {
            if (currentLanguage == SupportedLanguages.Unknown)
            {
                string georgian = SupportedLanguagesObjectClass.getGeorgianLanguageTranslatedWord(id);
                if (!string.IsNullOrEmpty(georgian))
                {
                    return georgian;
                }
            }
            string name = id.ToString();
            string text;
            return EnglishTable().TryGetValue(name, out text) ? text : name;
        }

        public static SupportedLanguages GetCurrentLanguage()
        {
            return currentLanguage;
        }

        public static void SetCurrentLanguage(SupportedLanguages language)
        {
            currentLanguage = language;
            PlayerPrefs.SetString(LanguageKey, language.ToString());
            RefreshComponents();
        }

        public static void NextLanguage()
        {
            Step(1);
        }

        public static void PreviousLanguage()
        {
            Step(-1);
        }

        private static void Step(int direction)
        {
            SupportedLanguages[] all = (SupportedLanguages[])Enum.GetValues(typeof(SupportedLanguages));
            int index = Array.IndexOf(all, currentLanguage);
            currentLanguage = all[((index + direction) % all.Length + all.Length) % all.Length];
            RefreshComponents();
        }

        private static void RefreshComponents()
        {
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                ILocalizationComponent component = behaviour as ILocalizationComponent;
                if (component != null)
                {
                    component.Refresh();
                }
            }
        }

        private static void LoadLanguage()
        {
            SupportedLanguages language = SupportedLanguages.English;
            if (PlayerPrefs.HasKey(LanguageKey))
            {
                SupportedLanguages saved;
                if (Enum.TryParse(PlayerPrefs.GetString(LanguageKey), out saved) && Enum.IsDefined(typeof(SupportedLanguages), saved))
                {
                    language = saved;
                }
            }
            currentLanguage = language;
        }

        // Lines "member_name=English text" from the embedded resource "English.txt".
        private static Dictionary<string, string> EnglishTable()
        {
            if (english == null)
            {
                english = new Dictionary<string, string>();
                using (Stream stream = typeof(Manager).Assembly.GetManifestResourceStream("English.txt"))
                {
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                int split = line.IndexOf('=');
                                if (split > 0)
                                {
                                    english[line.Substring(0, split).Trim()] = line.Substring(split + 1);
                                }
                            }
                        }
                    }
                }
            }
            return english;
        }
    }
}

namespace Gley.Localization
{
}
