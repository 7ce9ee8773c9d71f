using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Infrastructure.Helpers;
using Bellero.Utilities;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Alarm.Views
{
    /// <summary>
    /// This class has been added to support in ContentPresenter
    /// ContentPresenter Content Binding. It helps in resolving ViewModel 
    /// from container.
    /// </summary>
    [CoverageExcludeAttribute]
    public class ContainerContentViewGenerator : IValueConverter
    {
        /// <summary>
        /// Resolves the object registered under the name in the converter parameter from the
        /// container stored as the "IocContainer" resource. The bound value is ignored.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            object ret = null;

            // Returns null when the resource is missing, leaving the content empty.
            if (container != null)
            {
                ret = container.Resolve<object>(parameter as string);
            }

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            // One-way only; nothing is written back.
            return null;
        }
    }
}
