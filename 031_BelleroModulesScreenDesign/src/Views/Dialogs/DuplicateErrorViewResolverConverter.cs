/*
 * Converts any bound value into an IDuplicateErrorView resolved from the Unity container held
 * under the "IocContainer" resource key.
 */
namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    using System;
    using System.Globalization;
    using Infrastructure.Helpers;
    using Infrastructure.Interfaces.Variables;
    using Microsoft.Practices.Unity;
    using System.Windows.Data;
    /// <summary>
    /// A local converter that resolves and returns the error reference dialog
    /// </summary>
    internal class DuplicateErrorViewResolverConverter : IValueConverter
    {
        /// <summary>
        /// Override
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing resource or a non-container object fails this pattern and yields null.
            if (ResourceHelper.GetResource("IocContainer") is IUnityContainer container)
            {
                // Resolves again on every conversion; the container registration decides whether
                // the view is new or shared.
                return container.Resolve<IDuplicateErrorView>();
            }

            return null;
        }
        /// <summary>
        /// Override
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Usable only in one-way bindings.
            throw new NotImplementedException();
        }
    }
}
