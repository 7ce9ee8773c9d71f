/*
 * Picks the row template in the duplicate dialog: device-address rows get DeviceAddressTemplate,
 * other VariableBindingInfo rows get BindingTemplate, and anything else goes to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.Core;

namespace Bellero.Modules.Variables.ViewModels;

public class BindingDeviceAddressTemplateSelector : DataTemplateSelector
{
    public DataTemplate DeviceAddressTemplate { get; set; }

    public DataTemplate BindingTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is not VariableBindingInfo varDup)
        {
            return base.SelectTemplate(item, container);
        }

        // Any duplicate type other than VariableDeviceAddress, such as a binding or recipe row,
        // falls through to the binding template.
        if (varDup.VariableDuplicateType != DuplicateType.VariableDeviceAddress)
        {
            return BindingTemplate;
        }

        return DeviceAddressTemplate;
    }
}
