namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    using System;
    using System.Globalization;
    using Infrastructure.Helpers;
    using Infrastructure.Interfaces.Variables;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// A local converter that resolves and returns the mapping address reference dialog
    /// </summary>
    internal class DeviceAddressViewResolverConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Override
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The view is resolved from the container each time the binding converts, and the
            // bound value is ignored. Null is returned when no container resource is found.
            if (ResourceHelper.GetResource("IocContainer") is IUnityContainer container)
            {
                return container.Resolve<IDuplicateDeviceAddressView>();
            }

            return null;
        }
        /// <summary>
        /// Override
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. A two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
