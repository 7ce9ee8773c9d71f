using System;
using System.Collections.Generic;
using System.Windows;

namespace Bellero.UI.Shared.Helpers
{
    /// <summary>
    /// Finds data templates by key in resource dictionaries that a component ships; each dictionary is loaded once.
    /// </summary>
    public static class CustomTemplateHelper
    {
        private static readonly Dictionary<Uri, ResourceDictionary> Dictionaries = new Dictionary<Uri, ResourceDictionary>();

        /// <summary>The template stored under <paramref name="templateKey"/> in the dictionary at <paramref name="dictionaryUri"/>; null when it holds none.</summary>
        public static DataTemplate GetTemplate(string templateKey, Uri dictionaryUri)
        {
            if (string.IsNullOrEmpty(templateKey) || dictionaryUri == null)
            {
                return null;
            }

            if (!Dictionaries.TryGetValue(dictionaryUri, out var dictionary))
            {
                dictionary = new ResourceDictionary { Source = dictionaryUri };
                Dictionaries[dictionaryUri] = dictionary;
            }

            return dictionary.Contains(templateKey) ? dictionary[templateKey] as DataTemplate : null;
        }
    }
}
