using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Subscribes a handler to the PropertyChanged event of every item of a list of property rows (and removes it
    /// again), so a struct or list row hears its members' changes.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        public static void AttachPropertyChanged<T>(this IEnumerable<T> items, PropertyChangedEventHandler handler)
            where T : INotifyPropertyChanged
        {
            foreach (var item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged += handler;
                }
            }
        }

        public static void DetachPropertyChanged<T>(this IEnumerable<T> items, PropertyChangedEventHandler handler)
            where T : INotifyPropertyChanged
        {
            foreach (var item in items)
            {
                if (item != null)
                {
                    item.PropertyChanged -= handler;
                }
            }
        }
    }
}
