using Bellero.DomainLayer.Interface.Models.Variable;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Bellero.Infrastructure.Converters.Variable
{
    /// <summary>
    /// Converter to get the folder name for a variable 
    /// </summary>
    /// <seealso cref="System.Windows.Data.IMultiValueConverter" />
    public class FolderIdToNameConverter : IMultiValueConverter
    {
        /// <summary>
        /// Gets the folder name for a variable.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string folderPath = string.Empty;           

            // Needs the folder id first and the folder collection second; anything else, including
            // an id that does not parse as an int, returns an empty string.
            if (values != null && values.Length > 1 && values[0] != null && values[1] != null && int.TryParse(values[0].ToString(), out int folderId))
            {
                // Only an ObservableCollection of IVariableFolder is accepted; other collection
                // types fall through to the empty string.
                var folders = values[1] as ObservableCollection<IVariableFolder>;

                if (folders != null)
                {
                    var folder = folders.FirstOrDefault(x => x.ID == folderId);
                    folderPath = GetfolderName(folders, folder);

                    if (!string.IsNullOrWhiteSpace(folderPath))
                        return folderPath;

                    // Reached only when the built path is blank, e.g. an unknown id gives null, or
                    // a folder whose name is whitespace gives that name.
                    return folder == null ? null : folder.Name;                    
                }
            }

            return folderPath;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Walks up through parents and prepends each name, so a folder "B" whose parent "A" has
        /// ParentId 0 yields "A.B".
        /// </summary>
        private string GetfolderName(ObservableCollection<IVariableFolder> items, IVariableFolder variableFolder , string previousValue = null)
        {
            string name = string.Empty;

            if (variableFolder != null)
            {                
                name = string.IsNullOrWhiteSpace(previousValue) ? variableFolder.Name : variableFolder.Name + "." + previousValue;
                
                // A ParentId of zero or below marks a root. An unknown parent id ends the walk but
                // drops the name built so far, because a null folder returns an empty string.
                if(variableFolder.ParentId > 0)
                {
                    var folder = items.FirstOrDefault(x => x.ID == variableFolder.ParentId);
                    name = GetfolderName(items, folder, name);
                }
            }

            return name;
        }
    }
}
