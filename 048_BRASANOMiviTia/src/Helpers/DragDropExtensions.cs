using System.Linq;
using System.Windows;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// Reads the object that a drag carries out of the drag's data.
    /// </summary>
    public static class DragDropExtensions
    {
        /// <summary>
        /// The object stored under <paramref name="format"/>, or null when the data holds none.
        /// </summary>
        public static object GetDragDropData(this IDataObject data, string format)
        {
            if (data == null || string.IsNullOrEmpty(format) || !data.GetDataPresent(format))
            {
                return null;
            }

            return data.GetData(format);
        }

        /// <summary>
        /// The first object of type <typeparamref name="T"/> the data holds under any of its formats, or null.
        /// </summary>
        public static T GetDragDropData<T>(this IDataObject data) where T : class
        {
            if (data == null)
            {
                return null;
            }

            if (data.GetData(typeof(T)) is T typed)
            {
                return typed;
            }

            return data.GetFormats().Select(f => data.GetDragDropData(f)).OfType<T>().FirstOrDefault();
        }
    }
}
