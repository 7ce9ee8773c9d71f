/*
 * Contract for a view model that holds a chosen binding, its display texts, its source dictionary
 * and the active binding selector view model. SetParameters supplies the marker type, the target
 * property and the selector configuration.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.PropertyInspector.ViewModels;

namespace Bellero.PropertyInspector
{
    public interface IPropertySelectorViewModel
    {
        IBinding BindingResult { get; set; }
        IDictionary<string, object> BindingSource { get; }
        bool IsCrossReferenceSelected { get; }
        string SelectedDisplayText { get; set; }
        string CrossReferenceDisplayText { get; }
        IBindingSelectorViewModel SelectedPropertySelectorViewModel { get; set; }

        void SetParameters(BindingMarkerType selectedMarkerType, IBindablePropertyObject targetProperty, Dictionary<string, object> selectorConfigurations);
    }
}
