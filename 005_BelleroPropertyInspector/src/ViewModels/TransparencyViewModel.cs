using System.Collections;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Integer editor for transparency whose errors follow either the data or the bound element
    /// name.
    /// </summary>
    public class TransparencyViewModel : IntPropertyViewModel
    {
        public TransparencyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        /// <summary>
        /// It will be call when something changed in error provider.
        /// </summary>
        /// <param name="e">The <see cref="DataErrorsChangedEventArgs"/> instance containing informations about changes.</param>
        protected override void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            // Only errors for this property's full name matter. The view is refreshed under
            // "ElementName" when the value is a binding and under "Data" otherwise.
            if (Property != null && e.PropertyName == Property?.GetFullName())
            {
              OnPropertyChanged(Property.Value is IBinding ? "ElementName" : "Data");
            }
        }

        /// <summary>
        /// The implementaton to get the error messages for a given property in
        /// example a property of type int which can range only between 1 to 100
        /// so the error messages is returned for properties with values
        /// 0 or greater that 100 .
        /// </summary>
        /// <param name="propertyName">name of the property to get the error messages.</param>
        /// <remarks></remarks>
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "ElementName" || propertyName == "Data")
            {
                // Unlike the language editor, every ancestor is kept here, so for root "A" with
                // child "B" the key is "A.B".
                var keyName = Property.AncestorsAndSelf().Select(x => x.Name).Aggregate((s, ss) => (ss + "." + s)).TrimStart(".".ToCharArray());

                return (TargetObject as INotifyDataErrorInfo)?.GetErrors(keyName);
            }
            return null;
        }
    }
}
