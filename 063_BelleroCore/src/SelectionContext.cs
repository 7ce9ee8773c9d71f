using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core
{
    /// <summary>
    /// The objects the user selected in the current editor, as the property inspector and the other tools show them;
    /// each change is published as <see cref="SelectionContextChangedEventArgs"/>.
    /// </summary>
    public class SelectionContext
    {
        private readonly IEventManager _eventManager;
        private SelectedObjectArgs _selection = new SelectedObjectArgs();

        public SelectionContext(IEventManager eventManager)
        {
            _eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
        }

        public IList<PropertyObject> SelectedObjects => _selection.SelectedObjects;

        /// <summary>The screen the selected objects stand in; <see cref="Guid.Empty"/> for none.</summary>
        public Guid ScreenId => _selection.ScreenId;

        /// <summary>The property the inspector shows first; null for none.</summary>
        public string PropertyFullNameToNavigate => _selection.PropertyFullNameToNavigate;

        public PropertyDisplayOptions PropertyDisplayOptions => _selection.PropertyDisplayOptions;

        /// <summary>Selects the objects of <paramref name="selectedObjectArgs"/> (none for null).</summary>
        public void Select(SelectedObjectArgs selectedObjectArgs)
        {
            _selection = selectedObjectArgs ?? new SelectedObjectArgs();
            _selection.SelectedObjects = _selection.SelectedObjects?.Where(o => o != null).ToList() ?? new List<PropertyObject>();
            _selection.PropertyDisplayOptions = _selection.PropertyDisplayOptions ?? new PropertyDisplayOptions();
            _eventManager.Publish(new SelectionContextChangedEventArgs());
        }

        public void Clear() => Select(null);

        /// <summary>Has the views read the same selection again (its objects changed).</summary>
        public void RefreshSelection() => _eventManager.Publish(new SelectionContextChangedEventArgs { ForceRefresh = true });

        /// <summary>The first selected object; null when nothing is selected.</summary>
        public PropertyObject GetSelectedObject() => SelectedObjects.FirstOrDefault();
    }
}
