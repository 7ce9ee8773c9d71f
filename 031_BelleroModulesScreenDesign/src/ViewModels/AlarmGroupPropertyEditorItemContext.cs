using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;
using JetBrains.Annotations;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// Represents an AlarmGroup property editor context.
    /// </summary>
    public class AlarmGroupPropertyEditorItemContext : PropertyEditorItemContext
    {
        /// <summary>
        /// Gets a value indicating whether any of the edited objects has an undefined binding.
        /// </summary>
        public bool HasUndefinedBindings { get; private set; }

        /// <summary>
        /// Key = (ObjectType, Name) to IsSelected (tri-state) and IsUndefined.
        /// </summary>
        private readonly Dictionary<(ObjectType objType, string name), (bool? IsSelected, bool IsUndefined)> _bindingSourceSelectionState = new Dictionary<(ObjectType, string), (bool? IsSelected, bool IsUndefined)>();

        /// <inheritdoc />
        public AlarmGroupPropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        /// <inheritdoc />
        protected override bool CheckAndPrepareForObjectOverride([NotNull]PropertyObject propertyObject, [NotNull] Bellero.Core.PropertyInspector.PropertyEditorContext editorContext, bool primaryObject)
        {
            if (propertyObject == null)
            {
                throw new ArgumentNullException(nameof(propertyObject));
            }

            if (editorContext == null)
            {
                throw new ArgumentNullException(nameof(editorContext));
            }

            // A value that is not a BindingValue becomes null here; it adds no states for a
            // primary object and only demotes existing true selections for a secondary one.
            var bindingValue = propertyObject.GetValue(FullName) as BindingValue;

            // The flag is only ever raised, never cleared, so it stays true once any edited object
            // carried an undefined binding.
            if (!HasUndefinedBindings && bindingValue?.IsUndefined == true)
            {
                HasUndefinedBindings = true;
            }

            UpdateStates(bindingValue, primaryObject);
            return true;
        }

        /// <summary>
        /// Updates the selection state (IsSelected tri-state and IsUndefined flag).
        /// </summary>
        private void UpdateStates(BindingValue bindingValue, bool primaryObject)
        {
            var bindingSources = bindingValue?.BindingSources;

            // The primary object must be processed first: it seeds the map with true entries that
            // later objects can only demote to null.
            if (primaryObject)
            {
                // Primary object: set states for current binding sources.
                if (bindingSources == null)
                {
                    return;
                }

                foreach (var binding in bindingSources)
                {
                    // IsUndefined is derived from a missing ObjectId, so a source with no resolved
                    // object counts as undefined.
                    _bindingSourceSelectionState[GetKey(binding)] = (IsSelected: true, IsUndefined: !binding.ObjectId.HasValue);
                }

                return;
            }

            // After primary: synchronize with secondary objects.
            // 1) Ensure all current sources are known (null if unseen)
            var currentKeys = new HashSet<(ObjectType, string)>();
            if (bindingSources?.Count > 0)
            {
                foreach (var binding in bindingSources)
                {
                    var key = GetKey(binding);
                    currentKeys.Add(key);
                    // A source the primary object lacks gets null (some objects have it), and an
                    // existing entry is left untouched.
                    if (!_bindingSourceSelectionState.ContainsKey(key))
                    {
                        _bindingSourceSelectionState[key] = (IsSelected: null, IsUndefined: !binding.ObjectId.HasValue);
                    }
                }
            }

            // 2) Demote missing previously-true selections to null (tri-state)
            var falsifiedKeys = _bindingSourceSelectionState
                .Where(kv => kv.Value.IsSelected == true && !currentKeys.Contains(kv.Key))
                .Select(kv => kv.Key)
                .ToList();

            foreach (var key in falsifiedKeys)
            {
                _bindingSourceSelectionState[key] = (IsSelected: null, IsUndefined: _bindingSourceSelectionState[key].IsUndefined);
            }
        }

        private static (ObjectType objType, string name) GetKey(BindingSource bindingSource)
        {
            // System sources share one key with an empty name, so all of them count as a single
            // selection entry.
            var name = bindingSource.ObjectType == ObjectType.System ? string.Empty : bindingSource.ObjectFullName;
            return (bindingSource.ObjectType, name);
        }

        /// <summary>
        /// Gets boolean value indicating whether object with given <paramref name="objectType"/> and <paramref name="name"/> is selected or not.
        /// </summary>
        public bool? IsSelected(ObjectType objectType, string name)
        {
            // This normalisation must match GetKey, or System lookups would miss their stored
            // empty-name key.
            name = objectType == ObjectType.System ? string.Empty : name;
            if (name == null)
            {
                name = string.Empty;
            }

            // A key no edited object had reads as false, giving the third tri-state value next to
            // true (all) and null (some).
            return _bindingSourceSelectionState.TryGetValue((objectType, name), out var state) ? state.IsSelected : false;
        }

        /// <summary>
        /// Gets boolean value indicating whether object with given <paramref name="objectType"/> and <paramref name="name"/> is undefined or not.
        /// </summary>
        public bool? IsUndefined(ObjectType objectType, string name)
        {
            name = objectType == ObjectType.System ? string.Empty : name;
            if (name == null)
            {
                name = string.Empty;
            }

            return _bindingSourceSelectionState.TryGetValue((objectType, name), out var state) && state.IsUndefined;
        }

        /// <summary>
        /// Returns the names of library objects that were seen as undefined.
        /// </summary>
        public IEnumerable<string> GetUndefinedObjectNames()
        {
            // Only Library keys are returned; undefined sources of other object types are still
            // tracked but left out here.
            return _bindingSourceSelectionState
                .Where(kv => kv.Value.IsUndefined && kv.Key.objType == ObjectType.Library)
                .Select(kv => kv.Key.name);
        }
    }
}
