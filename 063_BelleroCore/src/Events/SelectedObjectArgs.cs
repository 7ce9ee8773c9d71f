using System;
using System.Collections.Generic;
using Domain.Core.PropertySystem;

namespace Bellero.Core.Events
{
    /// <summary>What a selection hands to the property inspector: the selected objects and how to show them.</summary>
    public class SelectedObjectArgs
    {
        public IList<PropertyObject> SelectedObjects { get; set; } = new List<PropertyObject>();

        /// <summary>The screen the selected objects stand in; <see cref="Guid.Empty"/> for none.</summary>
        public Guid ScreenId { get; set; }

        /// <summary>The property the inspector brings into view; null for none.</summary>
        public string PropertyFullNameToNavigate { get; set; }

        public PropertyDisplayOptions PropertyDisplayOptions { get; set; } = new PropertyDisplayOptions();

        /// <summary>The view whose navigation made the selection (the layer browser, for instance); null when the editor made it.</summary>
        public ViewManagement.ViewNavigationTrigger? TriggerToShowProperties { get; set; }
    }

    /// <summary>Which parts of the property inspector show for a selection; everything shows and can be edited unless an editor says otherwise.</summary>
    public class PropertyDisplayOptions
    {
        public bool ShowNameProperty { get; set; } = true;

        public bool IsNamePropertyEditable { get; set; } = true;

        public bool CanCutCopyName { get; set; } = true;

        public bool ShowDescriptionProperty { get; set; } = true;

        public bool ShowToolbar { get; set; } = true;

        public bool ShowPropertiesSection { get; set; } = true;

        public bool ShowTypeProperty { get; set; } = true;

        public bool IsDescriptionPropertyEditable { get; set; } = true;

        public bool ShowPropertyDescriptionArea { get; set; } = true;

        public bool ShowPropertiesInReadOnlyMode { get; set; }

        /// <summary>The type name shown instead of the objects' own; null or empty for theirs.</summary>
        public string TypeNameToDisplay { get; set; }

        /// <summary>Why the selection cannot be shown together, if so.</summary>
        public MultiSelectErrorState MultiSelectErrorState { get; set; }

        /// <summary>The texts of the property names; null for the common ones.</summary>
        public Localization.ILocalizationTextProvider PropertyNameLocalizationTextProvider { get; set; }
    }

    public enum MultiSelectErrorState
    {
        None,
        MultiSelectionNotAllowed,
        MultiSelectionCountLimitExceeded
    }
}
