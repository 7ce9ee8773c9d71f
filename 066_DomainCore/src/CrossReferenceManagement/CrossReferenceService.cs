/*
 * SearchAsync walks a snapshot of the in-scope objects and, by reflection, their properties, and
 * Find turns each property into at most one hit. Find decides by search kind: a security-level
 * comparison, a plain substring in string properties, or a whole-name match in binding text,
 * limited by source type and binding part. GetInconsistentItems re-reads the properties behind the
 * hits, and ReplaceAsync gathers one patch per object and applies them all in one
 * ApplyPatchesAsync call, so a single change event covers the replace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using PropertyInfo = System.Reflection.PropertyInfo;

namespace Domain.Core.CrossReferenceManagement
{
    /// <summary>
    /// Searches the objects of the open project for the places that use a name: the binding texts of their properties
    /// (a <see cref="BindingValue"/>, or a variable's name in a <c>VariableName</c>), their texts and their security levels.
    /// A replace writes the places through patches, so the objects change as every other edit changes them: a full replace
    /// writes the replace text in place of the whole text, a partial one in place of the name (the one named, else the one found).
    /// </summary>
    public class CrossReferenceService : StoreService, ICrossReferenceService
    {
        /// <summary>
        /// These are property names that Find matches literally; a property called VariableName
        /// that holds a string is searched as binding text.
        /// </summary>
        private const string VariableName = nameof(VariableName);
        private const string SecurityLevel = nameof(SecurityLevel);
        /// <summary>
        /// A plain-text search skips these properties, so an object's own naming is never reported
        /// as a use of the text.
        /// </summary>
        private static readonly string[] OwnNames = { nameof(PropertyObject.Name), nameof(PropertyObject.FullName), nameof(PropertyObject.SubType) };
        /// <summary>
        /// These scopes limit where in a binding a name may sit; InScope ignores every other scope
        /// value.
        /// </summary>
        private static readonly TargetScope[] BindingPartScopes = { TargetScope.Path, TargetScope.Indirect, TargetScope.Expression, TargetScope.Formula };

        public CrossReferenceService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        public async IAsyncEnumerable<IReferenceItem> SearchAsync(SearchInfoBase searchInfo, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // Returns control to the caller before the synchronous scan of the store starts.
            await Task.Yield();
            foreach (var model in Select<PropertyObject>(null))
            {
                // Read-only properties are not searched, and indexers are left out because
                // GetValue without index arguments throws for them.
                foreach (var property in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var item = Find(searchInfo, model, property);
                    if (item != null)
                    {
                        yield return item;
                    }
                }
            }
        }

        public async IAsyncEnumerable<IReferenceItem> GetInconsistentItems(ReplaceInfoBase replaceInfo)
        {
            var models = Select<PropertyObject>(null).ToDictionary(m => m.UniqueId);
            foreach (var item in ItemsOf(replaceInfo))
            {
                await Task.Yield();
                // A hit is inconsistent when its object is gone or the property's text no longer
                // equals the text recorded at search time: for example, "Motor.Speed" was recorded
                // and the property now reads "Pump.Speed". An int property compares as its
                // invariant digits.
                if (!models.TryGetValue(item.TargetId, out var model) || TextOf(model, item.TargetPropertyName) != item.SourcePath)
                {
                    yield return item;
                }
            }
        }

        public async Task<int> ReplaceAsync(ReplaceInfoBase replaceInfo, ReplaceAdditionalOption additionalOption = null)
        {
            var models = Select<PropertyObject>(null).ToDictionary(m => m.UniqueId);
            var patches = new Dictionary<Guid, IPatch<PropertyObject>>();
            // Counts replaced hits, not objects; hits whose object is gone are skipped and not
            // counted.
            var count = 0;
            foreach (var item in ItemsOf(replaceInfo))
            {
                if (!models.TryGetValue(item.TargetId, out var model))
                {
                    continue;
                }

                // The replace starts from the property's current value, not from the text the hit
                // recorded.
                var value = model.GetType().GetProperty(item.TargetPropertyName)?.GetValue(model);
                // A partial replace uses a case-sensitive pattern, and "$" is doubled so that
                // Regex.Replace inserts it literally. Example: "Motor.Speed + Motor2" with the
                // name "Motor" and the text "Pump" gives "Pump.Speed + Motor2". When no name is
                // given, the name the search matched is used.
                var replacementText = replaceInfo is BindingReplaceInfo { ReplaceOption: ReplaceOption.Partial } partial
                    ? NamePattern(partial.ObjectNameToReplace ?? ((BindingReferenceItem)item).BindingSourceInfo.First().Expression, true)
                        .Replace(TextOf(value) ?? string.Empty, replaceInfo.ReplaceText.Replace("$", "$$"))
                    : replaceInfo.ReplaceText;
                // One patch per object, so several properties of one object change together.
                if (!patches.TryGetValue(model.UniqueId, out var patch))
                {
                    patches[model.UniqueId] = patch = new Patch<PropertyObject>(model.UniqueId);
                }

                // WithText keeps the kind of value: a binding keeps its sources, and an int
                // property needs replace text that parses as an invariant integer, else int.Parse
                // throws.
                patch.Replace(item.TargetPropertyName, WithText(value, replacementText));
                count++;
            }

            if (patches.Count > 0)
            {
                await ApplyPatchesAsync(patches.Values.ToList());
            }

            return count;
        }

        private static IReferenceItem Find(SearchInfoBase searchInfo, PropertyObject model, PropertyInfo property)
        {
            var value = property.GetValue(model);
            switch (searchInfo)
            {
                // Only a property named SecurityLevel that holds an int can match; the hit records
                // the level as invariant digits.
                case NonBindingSearchInfo { SearchType: NonBindingSourceType.SecurityLevel } securityInfo:
                    return property.Name == SecurityLevel && value is int level && Compare(level, securityInfo.SecurityLevelData)
                        ? Fill(new NonBindingReferenceItem(), model, property, level.ToString(CultureInfo.InvariantCulture))
                        : null;
                // Any string property except the object's own names can hold the text, and an
                // empty search text finds nothing. Both non-binding cases return here, so only
                // binding searches go on.
                case NonBindingSearchInfo _:
                    return value is string text && !OwnNames.Contains(property.Name) && !string.IsNullOrEmpty(searchInfo.SearchText)
                        && text.IndexOf(searchInfo.SearchText, searchInfo.IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0
                        ? Fill(new NonBindingReferenceItem(), model, property, text)
                        : null;
            }

            var bindingText = BindingTextOf(property, value);
            if (bindingText == null || string.IsNullOrEmpty(searchInfo.SearchText))
            {
                return null;
            }

            var sourceTypes = (value as BindingValue)?.BindingSources?.Select(s => s.ObjectType.ToString()).ToList();
            // A binding search needs its binding type among the binding's source types; a binding
            // without sources, or a VariableName text, passes. Example: sources of two types and a
            // searched type that is a third one give no hit.
            if (searchInfo is BindingSearchInfo bindingSearch && sourceTypes?.Count > 0 && !sourceTypes.Contains(bindingSearch.BindingType.ToString()))
            {
                return null;
            }

            // Only the first whole-name match is taken, so a name used twice in one text still
            // gives one hit, placed by its first use.
            var match = NamePattern(searchInfo.SearchText, searchInfo.IsCaseSensitive).Match(bindingText);
            if (!match.Success || !InScope(searchInfo.ScopeParameters, PlaceOf(bindingText, match)))
            {
                return null;
            }

            var bindingType = searchInfo is BindingSearchInfo search ? search.BindingType.ToString() : null;
            var item = Fill(new BindingReferenceItem { BindingObjectType = bindingType }, model, property, bindingText);
            // The recorded name is the text as written, which under a case-insensitive search may
            // differ in case from the search text; ReplaceAsync reuses it.
            item.BindingSourceInfo.Add((match.Value, sourceTypes?.FirstOrDefault() ?? bindingType));
            return item;
        }

        private static T Fill<T>(T item, PropertyObject model, PropertyInfo property, string text) where T : ReferenceItemBase
        {
            item.TargetType = model.Type.ToString();
            item.TargetSubType = model.SubType;
            item.TargetId = model.UniqueId;
            item.ParentIds = model.ParentIds?.ToList() ?? new List<Guid>();
            item.TargetPropertyName = property.Name;
            item.SourcePath = text;
            item.TargetPath = model.FullName ?? model.Name;
            return item;
        }

        /// <summary>The binding text a property holds: a binding's text, or the variable's name a <c>VariableName</c> holds as text.</summary>
        private static string BindingTextOf(PropertyInfo property, object value) =>
            value is BindingValue binding ? binding.BindingText : property.Name == VariableName ? value as string : null;

        private static string TextOf(PropertyObject model, string propertyName) => TextOf(model.GetType().GetProperty(propertyName)?.GetValue(model));

        private static string TextOf(object value) => value is BindingValue binding
            ? binding.BindingText
            : value is int number ? number.ToString(CultureInfo.InvariantCulture) : value as string;

        private static object WithText(object value, string text) => value switch
        {
            BindingValue binding => new BindingValue { BindingText = text, BindingSources = binding.BindingSources },
            int _ => int.Parse(text, CultureInfo.InvariantCulture),
            _ => text
        };

        /// <summary>The places the replace names: for bindings, the hits whose binding id it lists.</summary>
        private static IEnumerable<IReferenceItem> ItemsOf(ReplaceInfoBase replaceInfo) => replaceInfo switch
        {
            BindingReplaceInfo info => info.TargetInfo.Where(i => info.BindingIds.Contains(i.BindingId)),
            BindingConverterReplaceInfo info => info.TargetInfo.Where(i => info.BindingIds.Contains(i.BindingId)),
            NonBindingReplaceInfo info => info.TargetInfo,
            _ => throw new ArgumentException("Unknown replace.", nameof(replaceInfo))
        };

        /// <summary>The name as a whole name: not a member after a dot, not a part of a longer name ("Motor" in "Motor.Speed" and "a[Motor]", not in "Motor2").</summary>
        private static Regex NamePattern(string name, bool isCaseSensitive) =>
            new Regex(@"(?<![\w$.])" + Regex.Escape(name) + @"(?![\w$])", isCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);

        private static TargetScope PlaceOf(string text, Match match)
        {
            var before = text.Substring(0, match.Index);
            // More "[" than "]" before the name means it sits inside an open index: "a[Motor]"
            // gives Indirect.
            if (before.Count(c => c == '[') > before.Count(c => c == ']'))
            {
                return TargetScope.Indirect;
            }

            // Otherwise, a name at the very start with no space or "(" anywhere after it is a path
            // ("Motor.Speed"); "Motor + 1" or "Max(Motor)" is an expression.
            return match.Index == 0 && text.Skip(match.Length).All(c => c != ' ' && c != '(') ? TargetScope.Path : TargetScope.Expression;
        }

        /// <summary>A search that names parts of a binding (path, indirect index, expression) finds the name only in those parts.</summary>
        private static bool InScope(IList<ScopeParameterItem> scopes, TargetScope place)
        {
            var parts = scopes?.Select(s => s.TargetScope).Where(BindingPartScopes.Contains).ToList();
            // When no binding-part scopes are given, every place is admitted; a Formula scope also
            // admits expression places.
            return parts == null || parts.Count == 0 || parts.Contains(place) || (place == TargetScope.Expression && parts.Contains(TargetScope.Formula));
        }

        private static bool Compare(int level, SecurityLevelData data)
        {
            switch (data?.Expression)
            {
                case "==": return level == data.Value;
                case "!=": return level != data.Value;
                case ">": return level > data.Value;
                case "<": return level < data.Value;
                case "<=": return level <= data.Value;
                case ">=": return level >= data.Value;
                // An unknown operator or missing data matches no level.
                default: return false;
            }
        }
    }
}
