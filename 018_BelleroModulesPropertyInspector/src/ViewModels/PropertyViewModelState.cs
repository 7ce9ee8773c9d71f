/*
 * Remembers the inspector view per object TypeKey (selected primary and secondary tab, scroll
 * offset and expanded property names), so a view can restore them when that type is shown again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.PropertyInspector.ViewModels
{
    public class PropertyInspectorViewState
    {
        private readonly Dictionary<TypeKey, ObjectPropertyViewState> _states = new Dictionary<TypeKey, ObjectPropertyViewState>();

        /// <summary>
        /// Sets the object property view state.
        /// </summary>
        /// <param name="typeKey">The type key.</param>
        /// <param name="state">The state.</param>
        public void SetViewState(TypeKey typeKey, ObjectPropertyViewState state)
        {
            // Passing null forgets the stored state for the key; otherwise any earlier state is
            // replaced.
            if (state == null)
            {
                _states.Remove(typeKey);
                return;
            }

            _states[typeKey] = state;
        }

        /// <summary>
        /// Gets the object property view state.
        /// </summary>
        /// <param name="typeKey">The type key.</param>
        /// <returns></returns>
        public ObjectPropertyViewState GetViewState(TypeKey typeKey)
        {
            // Returns null when nothing is stored for the key.
            if (!_states.TryGetValue(typeKey, out var state))
            {
                return null;
            }

            return state;
        }
    }

    public class ObjectPropertyViewState
    {
        public string PrimaryTab { get; set; }
        
        public SecondLevelCategory? SecondaryTab { get; set; }

        public Point ScrollPosition { get; set; }

        /// <summary>
        /// Ordinal set: names compare case-sensitively, and adding a name twice keeps one entry.
        /// </summary>
        public ICollection<string> ExpandedProperties { get; } = new HashSet<string>(StringComparer.Ordinal);
    }
}
