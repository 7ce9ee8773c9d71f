using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// List property view model for content ids; it keeps all list handling from the base and only
    /// sets a fixed item limit.
    /// </summary>
    public sealed class ContentIdListViewModel : StructListPropertyViewModel
    {
        public ContentIdListViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            PropertyInspectorMetadata rootMetadata) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata)
        {
        }

        /// <summary>
        /// Caps the list at 300 entries; the base decides how the limit is applied when items are
        /// added.
        /// </summary>
        public override int MaximumCount { get { return 300;  } }
    }
}
