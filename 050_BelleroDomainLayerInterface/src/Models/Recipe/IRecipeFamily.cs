using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// Represents recipe family.
    /// </summary>
    public interface IRecipeFamily: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the recipe description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        IEnumerable<IRecipeGroup> Groups { get; }

        /// <summary>
        /// Gets the family identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets the recipe label.
        /// </summary>
        string Label { get; set; }
    }
}
