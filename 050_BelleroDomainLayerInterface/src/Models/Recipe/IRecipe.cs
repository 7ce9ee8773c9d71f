using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// Represents recipe.
    /// </summary>
    public interface IRecipe: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the recipe description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the family identifier.
        /// </summary>
        int FamilyID { get; set; }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        int GroupID { get; set; }

        /// <summary>
        /// Gets the recipe identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets the recipe label.
        /// </summary>
        string Label { get; set; }
    }
}
