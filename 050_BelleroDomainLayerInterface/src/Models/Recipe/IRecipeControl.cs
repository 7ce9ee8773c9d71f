using System.ComponentModel;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// Represents recipe control.
    /// </summary>
    public interface IRecipeControl: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the recipe export/import data location.
        /// </summary>
        RecipeEnums.RecipeExportImportDataLocation ExportImportDataLocation { get; set; }

        /// <summary>
        /// Gets the export/Import folder.
        /// </summary>
        string ExportImportFolderName { get; set; }

        /// <summary>
        /// Gets the family identifier.
        /// </summary>
        int FamilyID { get; set; }

        /// <summary>
        /// Gets the family label.
        /// </summary>
        string FamilyLabel { get; }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        int GroupID { get; set; }

        /// <summary>
        /// Gets the label of the group.
        /// </summary>
        string GroupLabel { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets the number of Mismatched Data.
        /// </summary>
        int NumberOfMismatchedData { get; }

        /// <summary>
        /// Gets the recipe data direction.
        /// </summary>
        RecipeEnums.RecipeDataDirectionType RecipeDataDirection { get; set; }

        /// <summary>
        /// Gets the recipe identifier.
        /// </summary>
        int RecipeID { get; set; }

        /// <summary>
        /// Gets the label of the recipe.
        /// </summary>
        string RecipeLabel { get; }

        /// <summary>
        /// Gets the status of the recipe control.
        /// </summary>
        RecipeEnums.RecipeControlStatus Status { get; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        DataLocation DataLocation { get; set; }

        /// <summary>
        /// Gets or sets the encryption option of the driver.
        /// </summary>
        bool EncryptDatabase { get; set; }
    }
}
