/*
 * Wraps a shadow struct property so the inspector shows Enabled, HorizontalThickness,
 * VerticalThickness, a generated presets row and Color in that order through a
 * PlaceholderStructViewModel. The presets row is a ShadowPresetViewModel over the same property
 * with its own metadata, and that metadata is added to the placeholder's children the first time
 * the placeholder is requested. UIMetadata is read from the placeholder rather than from this
 * struct.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Defines;
using Bellero.PropertyInspector.ViewModels.PropertyViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ShadowPresetStructViewModel : StructPropertyViewModel
    {
        /// <summary>
        /// Null when the struct had no items, and again after Dispose.
        /// </summary>
        private PlaceholderStructViewModel _placeholder;

        /// <summary>
        /// Metadata for the presets row; also inserted into the placeholder's children under the
        /// Presets key.
        /// </summary>
        private readonly PropertyInspectorMetadata _shadowMetadata;

        public List<AbstractPropertyViewModel> ShadowItems { get; set; }

        public override PropertyInspectorMetadata UIMetadata => _placeholder?.UIMetadata;

        public ShadowPresetStructViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, PropertyInspectorMetadata metadata) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, metadata)
        {
            ShadowItems = new List<AbstractPropertyViewModel>();

            if (Items != null && Items.Any())
            {
                // First throws if any of these named children is missing from Items.
                ShadowItems.Add(Items.First(x => x.Name == "Enabled"));
                ShadowItems.Add(Items.First(x => x.Name == "HorizontalThickness"));
                ShadowItems.Add(Items.First(x => x.Name == "VerticalThickness"));
                var model = new ShadowPresetViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer) { ParentViewModel = this };
                ShadowItems.Add(model);
                ShadowItems.Add(Items.First(x => x.Name == "Color"));

                _shadowMetadata = new PropertyInspectorMetadata
                {
                    ElementName = "Presets",
                    PresentationType = "ShadowPresets",
                    PropertyUniqueIdentifier = "Shadow.Presets",
                    IsConditionImpacted = true,
                    SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant
                };
                // Index 3 is the preset view model created above, the only entry given the presets
                // metadata.
                var item = ShadowItems[3];
                if (item != null)
                {
                    item.UIMetadata = _shadowMetadata;
                }
                // Without items the placeholder stays null, and UIMetadata, which reads it, is
                // then null.
                _placeholder = new PlaceholderStructViewModel(this, TargetService, _unityContainer) { UIMetadata = metadata };
                _placeholder.ReplaceItems(ShadowItems);
            }
        }

        public PlaceholderStructViewModel GetPlaceholderViewModel()
        {
            // The key check keeps repeated calls from adding Presets twice, which Dictionary.Add
            // would reject.
            if (_placeholder != null && !_placeholder.UIMetadata.Children.ContainsKey("Presets"))
            {
                _placeholder.UIMetadata.Children.Add("Presets", _shadowMetadata);
            }
            return _placeholder;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Shadow items include the entries taken from Items as well as the created preset
            // model; nulling the list makes a second Dispose skip the loop.
            if (ShadowItems != null)
            {
                foreach (var item in ShadowItems)
                {
                    item.Dispose();
                }
                ShadowItems.Clear();
                ShadowItems = null;
            }

            _placeholder = null;
        }
    }
}
