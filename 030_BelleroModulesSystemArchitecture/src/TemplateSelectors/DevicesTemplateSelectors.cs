/*
 * Chooses the view template for a system architecture tab from its item type. Target, AllDevices
 * and Devices each map to the template assigned to the matching property, and any other item type
 * falls back to the target template.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Utilities;

namespace Bellero.Modules.SystemArchitecture.TemplateSelectors
{
    [CoverageExclude]
    public class DevicesTemplateSelectors : DataTemplateSelector
    {
        #region Properties

        public DataTemplate AllDevicesDataTemplate { get; set; }
        public DataTemplate DevicesDataTemplate { get; set; }
        public DataTemplate TargetDataTemplate { get; set; }

        #endregion
        #region Overrides of DataTemplateSelector

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not tabs, null included, get a null template.
            if (item is ISystemArchitectureTabViewModel systemArchitectureTab)
            {
                switch (systemArchitectureTab.ItemType)
                {
                    case SystemArchitectureItemType.Target:
                        return TargetDataTemplate;
                    case SystemArchitectureItemType.AllDevices:
                        return AllDevicesDataTemplate;
                    case SystemArchitectureItemType.Devices:
                        return DevicesDataTemplate;
                    default:
                        return TargetDataTemplate;
                }
            }

            return null;
        }
        #endregion
    }
}
