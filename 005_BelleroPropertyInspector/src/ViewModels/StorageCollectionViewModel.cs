/*
 * A struct-list view model for a storage collection that allows at most two items. Each item is
 * labeled "Item N" from its numeric property name. After the base adds or removes an item, a
 * storage event with a null payload is published.
 */
using System.Collections.Generic;
using System.Globalization;

using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Unity;

using BRASANO.MiviTia.Interfaces.Internal;

using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class StorageCollectionViewModel : StructListPropertyViewModel
    {
        public StorageCollectionViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, PropertyInspectorMetadata rootMetadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata, null, null, false)
        {
        }

        /// <summary>
        /// Fixed limit of two items for the collection.
        /// </summary>
        public override int MaximumCount
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// UpdateParent is set before base.Initialize runs. It replaces Property only when the
        /// incoming parent differs from the current one.
        /// </summary>
        protected override void Initialize(Dictionary<string, object> initializationParameters)
        {
            UpdateParent = (parentProperty) =>
            {
                if (!object.Equals(Property, parentProperty))
                {
                    Property = parentProperty;
                }
            };
            base.Initialize(initializationParameters);            
        }

        /// <summary>
        /// The property name must parse as an integer, because int.Parse throws otherwise. For
        /// example, the name "1" becomes "Item 1", and "Item" is used when no localized text is
        /// found.
        /// </summary>
        protected override string DisplayText(IProperty prop)
        {
            string item = LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_ITEM") ?? "Item";
            return string.Format(CultureInfo.InvariantCulture, item + " {0}", int.Parse(prop.Name, CultureInfo.InvariantCulture));
        }

        protected override void DecreaseItems()
        {
            base.DecreaseItems();
            // Published only after the base has removed the item, so subscribers see the reduced
            // list.
            EventAggregator.GetEvent<StorageDecreaseEvent>()?.Publish(null);
        }

        protected override void IncreaseItems()
        {
            base.IncreaseItems();
            // Published only after the base has added the item, so subscribers see the enlarged
            // list.
            EventAggregator.GetEvent<StorageEvent>()?.Publish(null);
        }
    }
}
