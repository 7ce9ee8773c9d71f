// Stand-in for the outside library FileDialogExtenders: the places bar of a file dialog.
using System;
using System.Windows.Forms;

namespace FileDialogExtenders
{
    /// <summary>Folders of the places bar, by their shell folder numbers.</summary>
    public enum Places
    {
        ControlPanel = 3,
        Printers = 4,
        Favorites = 6,
        MyComputer = 17,
        Fonts = 20,
    }

    public static class FileDialogPlaces
    {
        /// <summary>
        /// Puts places on the dialog's places bar: a path as it is, a number or <see cref="Places"/> as the shell
        /// folder it names (folders without a path on this machine are left out).
        /// </summary>
        public static void SetPlaces(this FileDialog dialog, params object[] places)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            foreach (var place in places ?? new object[0])
            {
                var path = place is string text ? text : Environment.GetFolderPath((Environment.SpecialFolder)Convert.ToInt32(place));
                if (!string.IsNullOrEmpty(path))
                {
                    dialog.CustomPlaces.Add(path);
                }
            }
        }
    }
}
