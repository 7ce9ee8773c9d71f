/*
 * Contract for a view model that edits a binding for a bindable property. Initialize and
 * LoadSelectorData take the bindable property with a configuration dictionary. CreateBindingSource
 * builds a string-keyed dictionary from a property string, a mode and a fallback value. Events
 * report the OK command and changes to selector properties.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector
{
    public interface IBindingSelectorViewModel
    {
        event EventHandler ExecuteOkCommand;
        event EventHandler<SelectorPropertyChangedEventArgs> SelectorPropertyChanged;

        string CrossReferenceSearchText { get; set; }
        bool IsCrossReferenceViewSelected { get; set; }
        IBindablePropertyObject BindablePropertyObject { get; set; }
        string DialogTitle { get; set; }
        bool IsDefaultSelectionEnabled { get; set; }
        string SelectedBindType { get; set; }

        void AddNewlyAddedItemsInEditor();
        void CleanUp();
        IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue);
        void Initialize(IBindableProperty bindable, Dictionary<string, object> config);
        void LoadSelectorData(IBindableProperty data, Dictionary<string, object> configurations);
    }
}
