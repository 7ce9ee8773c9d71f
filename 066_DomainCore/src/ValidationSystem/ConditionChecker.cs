/*
 * Works out, for one object, which editor actions its property conditions call for.
 * GetActionsToPerformAsync takes the values the caller passes or reads the stored object. It then
 * chooses the definitions (a script block's from its script definition, any other object's from
 * the definition store) and flattens them with their child definitions. Every condition of those
 * definitions is tested against the values. Block lookups go through services of the domain
 * service provider; when one is absent, the block gives no definitions or no stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Domain.Core.ValidationSystem
{
    /// <summary>
    /// Takes the property definitions of the object's kind and variant, and for each property whose conditions are met by
    /// the object's current values gives the actions of those conditions.
    /// </summary>
    public class ConditionChecker : IConditionChecker
    {
        private readonly IPropertyDefinitionStore _definitionStore;
        private readonly ProjectStore _projectStore;
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ConditionChecker(IPropertyDefinitionStore definitionStore, ProjectStore projectStore, IDomainServiceProvider domainServiceProvider)
        {
            _definitionStore = definitionStore ?? throw new ArgumentNullException(nameof(definitionStore));
            _projectStore = projectStore ?? throw new ArgumentNullException(nameof(projectStore));
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));
        }

        /// <summary>
        /// Returns null when no values can be found, and an empty collection when no condition is
        /// met.
        /// </summary>
        public async Task<PropertyConditionActionsCollection> GetActionsToPerformAsync(ObjectInfo objectInfo, StoreInfo storeInfo)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            // Values passed in the ObjectInfo take precedence; the stored object is read only when
            // none are given.
            var values = objectInfo.Properties ?? await GetStoredValuesAsync(objectInfo, storeInfo).ConfigureAwait(false);
            if (values == null)
            {
                return null;
            }

            var result = new PropertyConditionActionsCollection();
            // Child definitions are tested too, depth first with parents before children: A with
            // children B and C, where B has child D, gives A, B, D, C; Distinct keeps the first of
            // any repeated definition.
            foreach (var definition in EnumerateDefinitions(GetDefinitions(objectInfo, values, storeInfo)).Distinct())
            {
                var actions = new PropertyConditionActions(definition.PropertyFullName);
                // A condition reads the value of the property it names, which may be another
                // property than the defined one; the actions of met conditions are added in
                // condition order.
                foreach (var condition in definition.Conditions.Where(c => c.IsMet(values.GetValue(c.PropertyFullName))))
                {
                    actions.AddRange(condition.Actions);
                }

                // Properties with no met condition are left out rather than listed empty.
                if (actions.Count > 0)
                {
                    result.Add(actions);
                }
            }

            return result;
        }

        /// <summary>A block's are those of its script definition, another object's those of its kind in the property definitions.</summary>
        private IEnumerable<PropertyDefinition> GetDefinitions(ObjectInfo objectInfo, IPropertyInfoCollection values, StoreInfo storeInfo)
        {
            // A block's kind comes from its ScriptObjectType value; a block whose value is not a
            // ScriptBlockType falls through to the definition store.
            if (objectInfo.Type == ObjectType.Block && values.GetValue(nameof(ScriptBlock.ScriptObjectType)) is ScriptBlockType blockType)
            {
                // Without the script definition store or a matching definition, the block has no
                // definitions and yields no actions.
                return _domainServiceProvider.GetService<IScriptDefinitionStore>()?.GetScriptDefinition(blockType, objectInfo.SubType)?.Properties.Values
                       ?? Enumerable.Empty<PropertyDefinition>();
            }

            return _definitionStore.GetPropertyDefinitions(objectInfo.Type, objectInfo.SubType, storeInfo).Values;
        }

        private static IEnumerable<PropertyDefinition> EnumerateDefinitions(IEnumerable<PropertyDefinition> definitions) =>
            definitions.SelectMany(d => new[] { d }.Concat(EnumerateDefinitions(d.Children)));

        /// <summary>A block is read from the script of its screen, any other object from the project.</summary>
        private async Task<IPropertyInfoCollection> GetStoredValuesAsync(ObjectInfo objectInfo, StoreInfo storeInfo)
        {
            PropertyObject stored;
            // A block without ScreenId is looked up among the project's objects.
            if (objectInfo.Type == ObjectType.Block && objectInfo.ScreenId.HasValue)
            {
                var scriptService = _domainServiceProvider.GetService<IScriptBlockServiceFactory>()?.GetService(objectInfo.ScreenId.Value, storeInfo);
                stored = scriptService == null ? null : await scriptService.GetByIdAsync(objectInfo.UniqueId).ConfigureAwait(false);
            }
            else
            {
                lock (_projectStore.Objects)
                {
                    // The project settings are matched by id first; only then is the objects list
                    // searched, under its lock.
                    stored = _projectStore.Settings.UniqueId == objectInfo.UniqueId
                        ? _projectStore.Settings
                        : _projectStore.Objects.FirstOrDefault(o => o.UniqueId == objectInfo.UniqueId);
                }
            }

            // The wrapper is given the block's screen, or Guid.Empty when there is none.
            return stored == null ? null : new PropertyInfoCollectionWrapper(stored, objectInfo.ScreenId ?? Guid.Empty);
        }
    }
}
