using System;
using System.Linq;
using System.Windows;

namespace BravoNia.Tool
{
    /// <summary>
    /// Swaps the language dictionary (Languages/*.xaml) merged into the application resources, so
    /// that FindResource in every window returns the texts of the chosen language.
    /// </summary>
    public static class LanguageChoose
    {
        // The language code last chosen ("zh-chs", "en", "fr", ...), set by the callers.
        public static string Lang;

        // zh*/cn/Chinese give Chinese, fr/French French, de/German German, anything else English.
        // The dictionaries are application-wide, so the window needs no own copy.
        public static void change(string lang, System.Windows.Window window)
        {
            string name = lang.StartsWith("zh") || lang == "cn" || lang == "Chinese" ? "Chinese"
                : lang == "fr" || lang == "French" ? "French"
                : lang == "de" || lang == "German" ? "German"
                : "English";
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            var newDictionary = new ResourceDictionary { Source = new Uri("/BravoNia;component/Languages/" + name + ".xaml", UriKind.Relative) };
            var oldDictionary = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString.Contains("Languages/"));
            if (oldDictionary != null)
                dictionaries[dictionaries.IndexOf(oldDictionary)] = newDictionary;
            else
                dictionaries.Add(newDictionary);
        }
    }
}
