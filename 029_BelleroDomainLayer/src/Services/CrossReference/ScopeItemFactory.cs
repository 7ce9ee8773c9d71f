/*
 * Turns a scope parameter into the scope item that describes where a cross-reference search looks,
 * keyed on its TargetScope. The constructor creates one ReferenceItemFactory and then a table of
 * creation delegates that pass it to every scope item they build, so all items from one factory
 * share it. GetScopeItem runs the delegate for the parameter's scope and returns a new item on
 * each call, or null when the scope has no entry.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.ScopeItem;
using System;
using System.Collections.Generic;
namespace Bellero.DomainLayer.Services.CrossReference
{
    public class ScopeItemFactory : IScopeItemFactory
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        /// <summary>
        /// Only the ScreenId, ContentId, ScriptScreenId and ScriptContentId entries read the
        /// parameter, taking its TargetId; the other entries ignore it.
        /// </summary>
        private readonly IReadOnlyDictionary<TargetScope, Func<ScopeParameterItem, IScopeItem>> _scopeItemCollection;

        public ScopeItemFactory()
        {
            // Assigned before the table is built, and read by each delegate whenever it runs.
            _referenceItemFactory = new ReferenceItemFactory();
            _scopeItemCollection = CreateScopeItemCollection();
        }

        public IScopeItem GetScopeItem(ScopeParameterItem scopeParameterItem)
        {
            // A scope missing from the table returns null instead of throwing; the searching
            // pattern factory skips such null results.
            if (_scopeItemCollection.TryGetValue(scopeParameterItem.TargetScope, out var scopeItem))
                return scopeItem(scopeParameterItem);

            return null;
        }

        /// <summary>
        /// Some entries also pass a second scope. The screen and content entries pass AllScreens,
        /// the script entries pass Scripts, and GlobalScript passes a fixed id of 0 instead of the
        /// parameter's TargetId.
        /// </summary>
        private Dictionary<TargetScope, Func<ScopeParameterItem, IScopeItem>> CreateScopeItemCollection() => new Dictionary<TargetScope, Func<ScopeParameterItem, IScopeItem>>
        {
            [TargetScope.AllScreens] = (s) => new ScreensScopeItem(_referenceItemFactory, TargetScope.AllScreens),
            [TargetScope.ScreenId] = (s) => new ScreenIdScopeItem(_referenceItemFactory, s.TargetId, TargetScope.AllScreens),
            [TargetScope.AllContents] = (s) => new ContentsScopeItem(_referenceItemFactory, TargetScope.AllScreens),
            [TargetScope.ContentId] = (s) => new ContentIdScopeItem(_referenceItemFactory, s.TargetId, TargetScope.AllScreens),
            [TargetScope.AllScripts] = (s) => new ScriptScopeItem(_referenceItemFactory, TargetScope.Scripts),
            [TargetScope.GlobalScript] = (s) => new GlobalScriptScopeItem(_referenceItemFactory, 0, TargetScope.Scripts),
            [TargetScope.ScriptScreenId] = (s) => new ScreenIdScopeItem(_referenceItemFactory, s.TargetId, TargetScope.Scripts),
            [TargetScope.ScriptContentId] = (s) => new ContentIdScopeItem(_referenceItemFactory, s.TargetId, TargetScope.Scripts),
            [TargetScope.Variables] = (s) => new VariableScopeItem(_referenceItemFactory),
            [TargetScope.Converters] = (s) => new ConverterScopeItem(_referenceItemFactory),
            [TargetScope.Alarm] = (s) => new AlarmScopeItem(_referenceItemFactory),
            [TargetScope.Language] = (s) => new LanguageScopeItem(_referenceItemFactory),
            [TargetScope.Target] = (s) => new TargetScopeItem(_referenceItemFactory),
            [TargetScope.Logging] = (s) => new LoggingScopeItem(_referenceItemFactory),
            [TargetScope.Recipe] = (s) => new RecipeScopeItem(_referenceItemFactory),
            [TargetScope.SystemKeypad] = (s) => new SystemKeypadScopeItem(_referenceItemFactory),
        };
    }
}
