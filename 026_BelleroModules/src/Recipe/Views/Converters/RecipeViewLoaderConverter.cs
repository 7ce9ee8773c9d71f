using Bellero.Infrastructure.Helpers;
using Microsoft.Practices.Unity;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.Modules.Recipe.Views.Converters
{
    /// <summary>
    /// Converter used to dynamically load a view
    /// </summary>
    public class RecipeViewLoaderConverter : IValueConverter
    {
        /// <summary>
        /// Method to use the unity container to resolve to the view needed
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">Name the view is registered under</param>
        /// <param name="culture"></param>
        /// <returns>Instantiated view registered under the given name</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The container is looked up as a resource named "IocContainer"; if it is missing or
            // not an IUnityContainer, null is returned and nothing is shown.
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            object view = null;
            if (container != null)
            {
                // The bound value is ignored; the ConverterParameter string is the registration
                // name, so each binding must pass the name the view was registered under.
                view = container.Resolve<object>(parameter as String);
            }
            return view;
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back always yields null.
            return null;
        }
    }
}
