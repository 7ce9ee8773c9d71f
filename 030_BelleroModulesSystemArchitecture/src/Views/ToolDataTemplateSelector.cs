namespace Bellero.Modules.SystemArchitecture.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Bellero.Modules.SystemArchitecture.ViewModels;

    /// <inheritdoc />
    /// <summary>
    /// Represents the ToolDataTemplateSelector class.
    /// Exposes an extension point to be able to select a specific data template to display a tool box item.
    /// </summary>
    public class ToolDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the connection model template.
        /// </summary>
        public DataTemplate ConnectionModelTemplate { get; set; }

        /// <summary>
        /// Gets or sets the driver data template.
        /// </summary>
        public DataTemplate DriverDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the driver(left) data template.
        /// </summary>
        public DataTemplate LeftDriverDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the accessory (left) data template.
        /// </summary>
        public DataTemplate LeftAccessoryDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the OPC (Text) data template.
        /// </summary>
        public DataTemplate OpcDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the name (Text) data template.
        /// </summary>
        public DataTemplate PortNameTemplate { get; set; }

        /// <summary>
        /// Gets or sets the target data template.
        /// </summary>
        public DataTemplate TargetDataTemplate { get; set; }

        /// <inheritdoc />
        /// <summary>
        /// Extension point to be able to select a specific data template based on the container and
        /// the item to be shown.
        /// </summary>
        /// <param name="item">The item to display.</param>
        /// <param name="container">The container used to display the item.</param>
        /// <returns>
        /// A <see cref="T:System.Windows.DataTemplate" /> to render an <see cref="T:System.Object" />.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// This exception is thrown if a non supported tool box item is encountered.
        /// </exception>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result;
            // Anything other than a SavItem has no template and throws.
            if (item is SavItem savItem)
            {
                switch (savItem.Type)
                {
                    case DeviceType.Driver:
                        // Ethernet drivers use the standard driver template; COM, USB, additional
                        // and no-port drivers use the left-side template. Any other port type
                        // throws.
                        switch (savItem.PortType)
                        {
                            case ConnectionPortType.Ethernet:
                                result = this.DriverDataTemplate;
                                break;
                            case ConnectionPortType.COM1:
                            case ConnectionPortType.COM2:
                            case ConnectionPortType.USB:
                            case ConnectionPortType.Additional:
                            case ConnectionPortType.None:
                                    result = this.LeftDriverDataTemplate;
                                    break;
                            default:
                                throw new NotSupportedException();
                        }

                        break;
                    case DeviceType.Accessory:

                        // Only USB accessories have a template; an accessory on any other port
                        // throws instead of showing nothing.
                        switch (savItem.PortType)
                        {
                            case ConnectionPortType.USB:
                                result = this.LeftAccessoryDataTemplate;
                                break;
                            default:
                                throw new NotSupportedException();
                        }

                        break;
                    case DeviceType.Target:
                        result = this.TargetDataTemplate;
                        break;
                    case DeviceType.ConnectionPort:
                        result = this.ConnectionModelTemplate;
                        break;
                    case DeviceType.OpcClient:
                        result = this.OpcDataTemplate;
                        break;
                    // Text items are drawn with the port name template.
                    case DeviceType.Text:
                        result = this.PortNameTemplate;
                        break;
                    // A new device type needs a case here, or rendering it throws.
                    default:
                        throw new NotSupportedException();
                }
            }
            else
            {
                throw new NotSupportedException();
            }

            return result;
        }
    }
}
