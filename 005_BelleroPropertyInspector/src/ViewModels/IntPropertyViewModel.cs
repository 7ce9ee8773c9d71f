/*
 * Exposes an integer property together with a display label, which the constructor reads from the
 * property's "BaseType" entry.
 */
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.ViewModels
{
    public class IntPropertyViewModel : PropertyViewModel
    {
        #region Constructor
        public IntPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Falls back to "Int" when the entry is absent or is not a string. Because this goes
            // through the setter, a change notification is raised during construction.
            DisplayType = property.GetValueOrDefault(BaseType) as string ?? "Int";
        }
        #endregion

        #region Locals
        private const string BaseType = "BaseType";
        private string displayType;

        #endregion
        public string DisplayType
        {
            get { return displayType; }
            set
            {
                // Uses an ordinal comparison, so a notification is raised only on a real change
                // and setting the same label twice is silent.
                if (!string.Equals(displayType, value))
                {
                    displayType = value;
                    OnPropertyChanged(nameof(DisplayType));
                }
            }
        }
    }
}
