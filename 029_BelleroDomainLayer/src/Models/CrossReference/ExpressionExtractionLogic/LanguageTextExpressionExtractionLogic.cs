/*
 * Resolves a language-text search into a map from language text id to text, and decides whether a
 * binding's element name refers to one of those entries. The text id comes from the "Expression"
 * value of the source's binding dictionary. When that id is -1, the default-region strings of all
 * language texts are scanned for the source instead. Element names are compared as colon-separated
 * strings whose first segment is a number.
 */
using Bellero.DomainLayer.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic
{
    public class LanguageTextExpressionExtractionLogic
    {
        /// <summary>
        /// The bindingSource argument is not read; the map is built from the source text and the
        /// language service alone.
        /// </summary>
        public static IDictionary<int, string> GetLanguageTableMatchingPattern(string source, IDictionary<string, object> bindingSource, ITargetService targetService)
        {
            IDictionary<int, string> linguisticTableObjects = new Dictionary<int, string>();
            GetLanguageTextMatchingPatternWithBindingSource(source, targetService, linguisticTableObjects);
            return linguisticTableObjects;
        }

        /// <summary>
        /// Drops the element name's first colon segment and compares the rest with the entry. For
        /// "3:Hello:World" against "3:Hello:World", the remainders "Hello:World" are equal and both
        /// leading numbers are 3, so it matches. For a value with no colon such as "Hello",
        /// containment in the remainder is enough.
        /// </summary>
        public static bool IsLanguageTableTextMatching(string elementName, KeyValuePair<int, string> languageText)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                return false;
            }

            if (languageText.Value == null)
            {
                return false;
            }

            string[] bindingSource = elementName.Split(':');
            string[] languageTextBinding = languageText.Value?.Split(':');
            string bindingSourceMatch = string.Join(":", bindingSource.Skip(1).ToArray());
            if (languageTextBinding.Length > 1)
            {
                string languageTextbindingMatch = string.Join(":", languageTextBinding.Skip(1).ToArray());
                // Checked first: a remainder that contains the whole entry value matches without
                // comparing the numeric first segments.
                if (bindingSourceMatch.Contains(languageText.Value))
                {
                    return true;
                }

                int textDefineValue;
                int bindingValue;
                if (int.TryParse(languageTextBinding[0], out textDefineValue) && int.TryParse(bindingSource[0], out bindingValue) && textDefineValue == bindingValue && bindingSourceMatch.Equals(languageTextbindingMatch))
                {
                    return true;
                }
            }
            else
            {
                if (bindingSourceMatch.Contains(languageText.Value))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsLanguageTextMatching(KeyValuePair<int, string> languageTable, IBindingSource bindingSource)
        {
            return IsLanguageTableTextMatching(bindingSource.ElementName, languageTable);
        }

        private static void FindMatchedLanguageText(string languageString, ILanguageText languageText, IDictionary<int, string> targetObjects)
        {
            // Uses indexer assignment, so a repeated id replaces the earlier text instead of
            // throwing.
            targetObjects[languageText.Id] = languageString;
        }

        /// <summary>
        /// Follows binding dictionary "Source", then its nested "Source", then "Expression", and
        /// converts that value with the invariant culture; a missing level gives 0.
        /// </summary>
        private static int GetLanguageTextId(string source, ITargetService targetService)
        {
            Dictionary<string, object> bindingWithNegation;

            if (!targetService.LanguageService.GetBindingDictionary(source).TryGetValue("Source", out bindingWithNegation) || bindingWithNegation == null)
            {
                return 0;
            }

            var bindingSource = bindingWithNegation.ContainsKey("Source") ? bindingWithNegation["Source"] as Dictionary<string, object> : null;

            if (bindingSource == null)
            {
                return 0;
            }

            return Convert.ToInt32(bindingSource["Expression"], CultureInfo.InvariantCulture);
        }

        private static void GetLanguageTextMatchingPatternWithBindingSource(string source, ITargetService targetService, IDictionary<int, string> languageTextObjects)
        {
            int languageTextId = GetLanguageTextId(source, targetService);

            // With a known id only that text is recorded, under the source string; otherwise every
            // text's default-region string is checked for the source.
            if (languageTextId != -1)
            {
                var languageText = targetService.LanguageService.GetLanguageText(languageTextId);
                FindMatchedLanguageText(source, languageText, languageTextObjects);
            }
            else
            {
                foreach (var languageResource in targetService.LanguageService.GetLanguageTexts())
                {
                    string defaultLanguageString = languageResource.Texts.FirstOrDefault(x => x.RegionId == targetService.LanguageService.GetDefaultRegionId()).Text;

                    // Substring test: a source "Start" records a text whose default string is
                    // "Start motor", stored as "Start motor" under that text's id.
                    if (defaultLanguageString.Contains(source))
                    {
                        var languageTextWithBinding = targetService.LanguageService.GetLanguageText(languageResource.Id);
                        FindMatchedLanguageText(defaultLanguageString, languageTextWithBinding, languageTextObjects);
                    }
                }
            }
        }
    }
}
