/*
 * Picks a data template for tool items by runtime type. Drivers, connections, text objects (shown
 * with the port name template) and targets each get their own template; everything else, null
 * included, gets the OPC template.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.Modules.SystemArchitecture.SystemArchitectureTools;

namespace Bellero.Modules.SystemArchitecture.TemplateSelectors
{
    public class ToolDataTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate ConnectionModelTemplate { get; set; }
        public DataTemplate DriverDataTemplate { get; set; }
        public DataTemplate OpcDataTemplate { get; set; }
        public DataTemplate PortNameTemplate { get; set; }
        public DataTemplate TargetDataTemplate { get; set; }

        #endregion

        #region Overrides of DataTemplateSelector

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The checks run in this order, so an item matching more than one type gets the first
            // template that applies.
            if (item is DriverModel)
                return DriverDataTemplate;
            if (item is ConnectionModel)
                return ConnectionModelTemplate;
            if (item is TextObjectModel)
                return PortNameTemplate;
            if (item is TargetModel)
                return TargetDataTemplate;
            return OpcDataTemplate;
        }
        #endregion
    }
}
