using Bellero.Modules.Variables.ViewModels;

namespace Bellero.Modules.Variables.Views.Selectors
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Inline increment row for variable duplication
    /// </summary>
    public class DuplicateIncrementSelector : DataTemplateSelector
    {
        /// <summary>
        /// DataTemplate for Address increment row
        /// </summary>
        public DataTemplate AddressIncrementTemplate { get; set; }

        /// <summary>
        /// DataTemplate for Binding increment row
        /// </summary>
        public DataTemplate BindingIncrementTemplate { get; set; }

        /// <summary>
        /// An item that is not a VariableBindingInfo gets the address template. A binding info gets
        /// the binding template only when IsBindingIncrement is true.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(!(item is VariableBindingInfo variableBindingInfo))
            {
                return AddressIncrementTemplate;
            }

            switch (variableBindingInfo.IsBindingIncrement)
            {
                case true:
                    return BindingIncrementTemplate;
                default:
                    return AddressIncrementTemplate;
            }
        }
    }
}
