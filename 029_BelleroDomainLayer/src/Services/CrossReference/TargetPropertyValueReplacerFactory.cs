/*
 * Picks the object that rewrites a target property's value for a source parameter, keyed by the
 * parameter's SourceType. The constructor keeps the target service and builds a table that maps
 * each supported SourceType to a delegate. GetTargetPropertyValueReplacer looks up the item's type
 * and runs that delegate, which creates a new replacer around the shared target service. Source
 * types with no table entry produce null.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public class TargetPropertyValueReplacerFactory : ITargetPropertyValueReplacerFactory
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards. Each value is a delegate that
        /// builds a replacer, not a cached instance.
        /// </summary>
        private IReadOnlyDictionary<SourceType, Func<SourceParameterItem, ITargetPropertyValueReplacer>>
            _targetReplaceDictionary;

        private ITargetService _targetService;

        public TargetPropertyValueReplacerFactory(ITargetService targetService)
        {
            _targetService = targetService;
            _targetReplaceDictionary = CreateTargetReplacerDictionary();
        }

        /// <summary>
        /// Each call returns a new instance, so callers never share a replacer. For example, an
        /// item whose SourceType is Alarm yields a fresh PropertyValueWithAlarmBindingReplacer. A
        /// type missing from the table returns null, which callers have to check.
        /// </summary>
        public ITargetPropertyValueReplacer GetTargetPropertyValueReplacer(SourceParameterItem toBeReplacedWith)
        {
            if (_targetReplaceDictionary.TryGetValue(toBeReplacedWith.SourceType, out Func<SourceParameterItem, ITargetPropertyValueReplacer> targetPropertyValueReplacer))
            {
                return targetPropertyValueReplacer(toBeReplacedWith);
            }

            return null;
        }

        /// <summary>
        /// Ten entries; Variable and LanguageTable both map to the variable binding replacer. The
        /// lambdas read _targetService through the instance when they are invoked, not when the
        /// table is built.
        /// </summary>
        private Dictionary<SourceType, Func<SourceParameterItem, ITargetPropertyValueReplacer>> CreateTargetReplacerDictionary()
        {
            return new Dictionary<SourceType, Func<SourceParameterItem, ITargetPropertyValueReplacer>>
            {
                [SourceType.Variable] = (replacer) => new PropertyValueWithVariableBindingReplacer(_targetService),
                [SourceType.Alarm] = (replacer) => new PropertyValueWithAlarmBindingReplacer(_targetService),
                [SourceType.Converter] = (replacer) => new PropertyValueWithConverterBindingReplacer(_targetService),
                [SourceType.DirectText] = (replacer) => new PropertyValueWithDirectTextBindingReplacer(_targetService),
                [SourceType.SecurityLevel] = (replacer) => new PropertyValueWithSecurityLevelBindingReplacer(_targetService),
                [SourceType.Recipe] = (replacer) => new PropertyValueWithRecipeBindingReplacer(_targetService),
                [SourceType.LanguageID] = (replacer) => new PropertyValueWithLanguageTextBindingReplacer(_targetService),
                [SourceType.Target] = (replacer) => new PropertyValueWithTargetBindingReplacer(_targetService),
                [SourceType.LanguageTable] = (replacer) => new PropertyValueWithVariableBindingReplacer(_targetService),
                [SourceType.GraphicObject] = (replacer) => new PropertyValueWithGraphicObjectBindingReplacer(_targetService),
            };
        }
    }
}
