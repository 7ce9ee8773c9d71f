using System;
using System.Collections.Generic;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>What an editor built alone (outside the property inspector) needs: the object's store, screen and property definitions.</summary>
    public class PropertyItemBuildOptions
    {
        public PropertyItemBuildOptions(StoreInfo storeInfo, Guid? screenId, IReadOnlyDictionary<string, PropertyDefinition> propertyDefinitions)
        {
            StoreInfo = storeInfo;
            ScreenId = screenId;
            PropertyDefinitions = propertyDefinitions;
        }

        public StoreInfo StoreInfo { get; }

        public Guid? ScreenId { get; }

        /// <summary>The definitions of the object's properties by name.</summary>
        public IReadOnlyDictionary<string, PropertyDefinition> PropertyDefinitions { get; }

        public ILocalizationTextProvider LocalizationProvider { get; set; }

        /// <summary>The editors of the object's own properties; null for the default editors.</summary>
        public IPropertyEditorProvider CustomEditorProvider { get; set; }
    }
}
