namespace Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic
{
    #region USING DIRECTIVES

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.SharedInterfaces.Interfaces;

    #endregion USING DIRECTIVES

    #region TYPES

    /// <summary>
    /// This class does not assume any pre-requisites.
    /// This is generic class to be used for all similar operations.
    /// </summary>
    public class TargetExpressionExtractionLogic
    {
        #region METHODS

        public static IDictionary<int, string> GetTargetMatchingPattern(string source, IDictionary<string, Object> bindingSource, ITargetService targetService)
        {
            // Get the target object matching the source string
            // The source string can either wild char or a variable expression
            // If wild char match the target name against the pattern else use the source as it is
            IDictionary<int, string> targetObjects = new Dictionary<int, string>();
            // A wildcard source is tested against the current target name. Any other source is
            // stored as given whenever a target exists.
            if (SearchHelper.HasWildChar(source))
            {
                GetWildCardTargetsMatchingPattern(source, targetService, targetObjects);
            }
            else
            {
                GetTargetsMatchingPatternWithBindingSource(source, targetService, targetObjects);
            }

            return targetObjects;
        }

        /// <summary>
        /// Parsing the source to find a match on target
        /// </summary>
        /// <param name="value">source string</param>
        /// <param name="bindingSource">BindingSource to match target</param>
        /// <returns>True if a match is found else false</returns>
        public static bool IsTargetMatching(object value, IBindingSource bindingSource)
        {
            // A binding without an element name can never match.
            if (string.IsNullOrEmpty(bindingSource.ElementName))
            {
                return false;
            }

            string valueAsString = value.ToString();
            // Both names are compared by their first dotted segment, so "Form.A" and "Form.A.B"
            // share the root "Form".
            string[] valueAsStringSplit = valueAsString.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string[] elementNameSplit = bindingSource.ElementName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if (string.IsNullOrEmpty(valueAsString))
            {
                return false;
            }

            if (valueAsStringSplit[0] == elementNameSplit[0])
            {
                if (valueAsString == bindingSource.ElementName)
                {
                    return true;
                }

                // Once the roots agree, a shorter value that is a substring of the element name
                // also counts as a match, e.g. "Form.A" inside "Form.A.B".
                return bindingSource.ElementName.Contains(valueAsString);
            }

            return false;
        }

        /// <summary>
        /// Based on this overload search will be performed for the specific property links(BusinessProperty, Column), compared case-sensitively.
        /// </summary>
        /// <param name="value">It can be property name</param>
        /// <param name="tokenNode">TargetConfigurationsVariableToken</param>
        /// <returns>True if no value is given or the property matches the value</returns>
        public static bool IsTargetMatching(object value, TargetConfigurationsVariableToken tokenNode)
        {
            // A null value matches every token. Otherwise the property must equal the value
            // exactly, including case.
            return value == null || tokenNode.Property.Equals(value.ToString(), StringComparison.Ordinal);
        }

        /// <summary>
        /// IsTargetNameMatching : It will decide if the target name is matching or not, if matching row will show.
        /// </summary>
        /// <param name="elementName">Name of the element to check</param>
        /// <param name="target">Matched targets</param>
        /// <param name="targetService">Target Service</param>
        /// <returns>True if the element name matches the target</returns>
        public static bool IsTargetNameMatching(string elementName, IDictionary<int, string> target, ITargetService targetService)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                return false;
            }

            string[] elementNameSplit = elementName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if ((target == null) || (target.Count == 0))
            {
                return false;
            }

            // Only key 1 is read, because FindMatchedTargets always stores under key 1. A
            // dictionary without that key throws KeyNotFoundException.
            var targetParent = target[1]?.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (targetParent == null)
            {
                return false;
            }

            // After splitting with RemoveEmptyEntries the first entry is never empty. The Skip
            // therefore always drops the first segment, leaving the path after the root, e.g.
            // "Form.Panel.Button" gives "Panel.Button".
            var remainingsplitsofTargetParent = targetParent.Skip(string.IsNullOrEmpty(targetParent[0]) ? 0 : 1).ToArray();

            // The first segment of the element name is used as the wildcard pattern, and the
            // target root must match it. The result is the target root, or an empty string when
            // there is no match.
            string nameWithRegularExpression = GetTargetsMatchingPattern(targetParent[0], elementNameSplit[0]);

            if (!string.IsNullOrEmpty(nameWithRegularExpression) && remainingsplitsofTargetParent.Any())
            {
                string remainingsplittedString = string.Join(".", remainingsplitsofTargetParent);
                string joinedString = string.Join(".", new[] { nameWithRegularExpression, remainingsplittedString });

                // When there are deeper segments, the root and those segments are joined back,
                // e.g. "Form" and "Panel.Button" give "Form.Panel.Button". The element name must
                // equal or contain that path.
                return joinedString == elementName || elementName.Contains(joinedString);
            }

            // A target with no deeper segments only needs its root to appear in the element name.
            return !string.IsNullOrEmpty(nameWithRegularExpression) && elementName.Contains(nameWithRegularExpression);
        }

        /// <summary>
        /// Stores the matched target string.
        /// </summary>
        /// <param name="targetString">Matched target string</param>
        /// <param name="targetObjects">Collection receiving the match</param>
        private static void FindMatchedTargets(string targetString, IDictionary<int, string> targetObjects)
        {
            // Always key 1, so each call overwrites the previous match and the dictionary holds at
            // most one entry.
            targetObjects[1] = targetString;
        }

        /// <summary>
        /// GetTargetsMatchingPattern: It builds a pattern from the name containing * using Search Helper and returns the target name if it matches.
        /// </summary>
        /// <param name="targetName">Target name to check</param>
        /// <param name="name">Name with wildcards</param>
        /// <returns>The target name if it matches, else an empty string</returns>
        private static string GetTargetsMatchingPattern(string targetName, string name)
        {
            string pattern = SearchHelper.ReplaceWildcardWithValidPattern(name);
            // The wildcard-to-regex conversion runs first and the special-character handling
            // second. Swapping the steps would treat the regex text from the first step
            // differently.
            pattern = SearchHelper.SpecialCharacters(pattern);

            var matchingResult = Regex.Match(targetName, pattern);

            return matchingResult.Success ? targetName : string.Empty;
        }

        private static void GetTargetsMatchingPatternWithBindingSource(string source, ITargetService targetService, IDictionary<int, string> targetObjects)
        {
            // Without a current target nothing is stored and the result stays empty.
            if (targetService?.Target == null)
            {
                return;
            }

            FindMatchedTargets(source, targetObjects);
        }

        private static void GetWildCardTargetsMatchingPattern(string source, ITargetService targetService, IDictionary<int, string> targetObjects)
        {
            if (SearchHelper.HasWildChar(source))
            {
                var targetParent = source?.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                var remainingsplitsofTargetParent = targetParent?.Skip(string.IsNullOrEmpty(targetParent[0]) ? 0 : 1).ToArray();

                // A wildcard source is compared with the current target name only when it has a
                // single dotted segment. Dotted wildcard sources store nothing.
                if (targetParent != null && (!remainingsplitsofTargetParent.Any()) && targetService?.Target?.Name != null)
                {
                    string nameWithRegularExpression = GetTargetsMatchingPattern(targetService?.Target.Name, targetParent[0]);
                    if (!string.IsNullOrEmpty(nameWithRegularExpression))
                    {
                        FindMatchedTargets(nameWithRegularExpression, targetObjects);
                    }
                }
            }
            else
            {
                FindMatchedTargets(source, targetObjects);
            }
        }

        #endregion METHODS
    }

    #endregion TYPES
}
