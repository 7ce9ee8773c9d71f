/*
 * Turns a folder ID and a folder collection, bound together in a multi-binding, into the folder's
 * full dotted path. Convert finds the folder, and GetfolderName walks up its ParentId chain,
 * putting each ancestor's name in front. The binding is one-way, since ConvertBack returns null.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;

    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.SharedInterfaces.Interfaces;

    public class FolderIdToNameConverter : IMultiValueConverter
    {
        #region Methods

        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var folderName = string.Empty;
            // values[0] is the folder ID, parsed from its string form, and values[1] must be an
            // ObservableCollection of folders; any other input yields an empty string.
            if (values != null && (values.Length > 1 && values[0] != null && values[1] != null))
            {
                int folderId;

                if (int.TryParse(values[0].ToString(), out folderId))
                {
                    var variableFolderCollection = values[1] as ObservableCollection<IVariableFolder>;

                    if (variableFolderCollection != null)
                    {
                        var folder = variableFolderCollection.FirstOrDefault(x => x.ID == folderId);
                        folderName =  this.GetfolderName(variableFolderCollection, folder);

                        if (!string.IsNullOrWhiteSpace(folderName))
                        {
                            return folderName;
                        }

                        // An empty path, for example when an ancestor ID is not in the collection,
                        // falls back to the folder's own name, or to null if the ID matched no
                        // folder.
                        return folder?.Name;
                    }
                }
            }
            
            return folderName;
        }

        private string GetfolderName(ObservableCollection<IVariableFolder> items, IVariableFolder variableFolder, string previousValue = null)
        {
            var folderName = string.Empty;
            if (variableFolder != null)
            {
                // Example: folder C with parent 2, where B has ID 2 and parent 1, and A has ID 1
                // and ParentId 0, builds C, then B.C, then A.B.C, and stops at A.
                folderName = string.IsNullOrWhiteSpace(previousValue) ? variableFolder.Name : variableFolder.Name + "." + previousValue;
                if (variableFolder.ParentId > 0)
                {
                    var folder = items.FirstOrDefault(x => x.ID == variableFolder.ParentId);
                    folderName = this.GetfolderName(items, folder, folderName);
                }
            }

            return folderName;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
