/*
 * Maps a source-type string to the target scopes that a cross-reference search for that source may
 * cover. The map is a public instance dictionary filled when the factory is created.
 * GetSupportedScope reads it by exact key. CrossReferenceModel passes the selected menu item's
 * Type text, or "LanguageID" for the language-table-ID item. It turns a null result into an empty
 * scope list. Inside the model, each list's order becomes the order of the scope items shown after
 * the Screens and Contents groups, and AllScripts expands into a Scripts group.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.CrossReference
{
    /// <summary>
    /// Gets displayable scope type per source type
    /// </summary>
    public class ScopeFactory
    {
        /// <summary>
        /// Mapping of displayable target scope type for given sourceType
        /// </summary>
        public Dictionary<string, List<TargetScope>> SourceToScopeTypeMapper = new Dictionary<string, List<TargetScope>>
        {
            {
                "Variable", new List<TargetScope>()
                {
                    TargetScope.Project,
                    TargetScope.AllScreens,
                    TargetScope.AllScripts,
                    TargetScope.AllContents,
                    TargetScope.Alarm,
                    TargetScope.Converters,
                    TargetScope.Recipe,
                }
            },
            {
                "GraphicObject", new List<TargetScope>
                {
                    TargetScope.Project
                }
            },
            {
                "Converter", new List<TargetScope>
                {
                    TargetScope.AllScreens,
                    TargetScope.Converters,
                    TargetScope.AllContents,
                    TargetScope.Recipe,
                    TargetScope.Alarm
                }
            },
            {
                "Recipe", new List<TargetScope>()
                {
                    TargetScope.Project,
                    TargetScope.AllScreens,
                    TargetScope.Converters,
                    TargetScope.Alarm,
                    TargetScope.AllScripts
                }
            },
            {
                "LanguageTable", new List<TargetScope>()
                {
                    TargetScope.AllContents,
                    TargetScope.AllScripts,
                    TargetScope.Language
                }
            },
            {
                "LanguageID", new List<TargetScope>()
                {
                    TargetScope.AllScripts
                }
            },
            {
                "SecurityLevel", new List<TargetScope>
                {
                    TargetScope.Converters,
                    TargetScope.AllProjectViewLevels
                }
            },
            {
                "DirectText", new List<TargetScope>
                {
                    TargetScope.Project,
                    TargetScope.AllScreens,
                    TargetScope.AllScripts,
                    TargetScope.AllContents,
                    TargetScope.AllStateTexts,
                    TargetScope.Alarm,
                    TargetScope.Language,
                    TargetScope.Recipe
                }
            },
            {
                "Alarm", new List<TargetScope>()
                {
                    TargetScope.Project,
                    TargetScope.AllScreens,
                    TargetScope.Converters,
                    TargetScope.AllScripts,
                    TargetScope.Alarm
                }
            },
            {
                "Target", new List<TargetScope>()
                {
                    TargetScope.Project,
                    TargetScope.AllScreens,
                    TargetScope.Converters,
                    TargetScope.Alarm,
                    TargetScope.AllScripts
                }
            }
        };

        /// <summary>
        /// The lookup uses the dictionary's default case-sensitive string comparer, so "Variable"
        /// matches but "variable" does not. A key with no entry returns null. A null sourceType
        /// makes TryGetValue throw ArgumentNullException, which is why CrossReferenceModel checks
        /// for null before calling. The returned list is the live list stored in the map, so
        /// changing it changes the mapping for this factory instance.
        /// </summary>
        public IList<TargetScope> GetSupportedScope(string sourceType)
        {
            // When no entry exists, TryGetValue sets value to its default of null, and that null
            // is returned as is.
            SourceToScopeTypeMapper.TryGetValue(sourceType, out var value);
            return value;
        }
    }
}
