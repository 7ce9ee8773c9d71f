namespace Bellero.Infrastructure.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// Used to handle copy paste reliability
    /// </summary>
    public sealed class Clipboard
    {
        /// <summary>
        /// Only these four type names count as known data; GetDataObject returns null unless the
        /// clipboard holds at least one of them, even if it holds other data.
        /// </summary>
        private static readonly IList<string> knownType =
            new List<string> { typeof(ICopyProjectInformation).FullName, typeof(CopyInformation).FullName, typeof(ICopyInformation).FullName, typeof(CopyProjectInformation).FullName };

        private Clipboard()
        {
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public static void Clear()
        {
            System.Windows.Clipboard.Clear();
        }

        /// <summary>
        /// Gets the data object of clipboard.
        /// </summary>
        /// <returns>
        /// The Data object or null if fails.
        /// </returns>
        public static IDataObject GetDataObject()
        {
            // Ten attempts with a 100 ms pause after each failure, so a busy clipboard can block
            // the calling thread for about one second before null is returned.
            return GetDataObject(10);
        }

        /// <summary>
        /// Gets the data object of clipboard.
        /// </summary>
        /// <param name="maxRetry">The maximum retry.</param>
        /// <returns>
        /// The Data object or null if fails.
        /// </returns>
        public static IDataObject GetDataObject(int maxRetry)
        {
            for (var attempt = 0; attempt < maxRetry; attempt++)
            {
                try
                {
                    // The format check runs inside the try because ContainsData can also throw
                    // when another process holds the clipboard open.
                    return HasKnownData() ? System.Windows.Clipboard.GetDataObject() : null;
                }
                catch (ExternalException)
                {
                    // Inside the loop attempt is always below maxRetry, so this branch never
                    // returns; exhausting the loop reaches the final return null. A maxRetry of
                    // zero or less skips the loop entirely.
                    if (attempt >= maxRetry)
                    {
                        return null;
                    }

                    // Blocking wait on the calling thread before the next attempt.
                    System.Threading.Tasks.Task.Delay(100).Wait();
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the data object.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="copy">if set to <c>true</c> [copy].</param>
        public static void SetDataObject(object data, bool copy)
        {
            System.Windows.Clipboard.SetDataObject(data, copy);
        }

        /// <summary>
        /// Determines whether the Clipboard contain any known data type.
        /// </summary>
        /// <returns><c>true</c> if contain any known data type, otherwise <c>false</c>.</returns>
        private static bool HasKnownData()
        {
            return knownType.Any(type => System.Windows.Clipboard.ContainsData(type));
        }
    }
}
