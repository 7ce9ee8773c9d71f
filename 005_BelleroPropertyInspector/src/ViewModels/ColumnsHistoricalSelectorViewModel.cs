/*
 * Column selector whose one-time default-column fill is governed by the graphic object flag named
 * IsShowDefaultColumnsHistorical. All behaviour comes from ColumnsSelectorViewModelBase.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public sealed class ColumnsHistoricalSelectorViewModel : ColumnsSelectorViewModelBase
    {
        /// <summary>
        /// Forwards every service unchanged and adds only the flag name. The base reads that name
        /// during initialization, and a true flag there can replace an untouched default list.
        /// </summary>
        public ColumnsHistoricalSelectorViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            PropertyInspectorMetadata rootMetadata) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata, "IsShowDefaultColumnsHistorical")
        {
        }
    }
}
