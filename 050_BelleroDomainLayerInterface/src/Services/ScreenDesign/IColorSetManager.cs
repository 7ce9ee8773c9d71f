using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines members for color set manager
    /// </summary>
    public interface IColorSetManager : IDictionarySerializer
    {
        /// <summary>
        /// Notifies the color set changed event
        /// </summary>
        event EventHandler ColorSetChanged;

        /// <summary>
        /// Gets the color sets
        /// </summary>
        IEnumerable<IColorSet> ColorSets { get; }

        /// <summary>
        /// Gets or sets the selected color set id
        /// </summary>
        int SelectedColorSetId { get; set; }

        /// <summary>
        /// Gets the color ids and names
        /// </summary>
        /// <returns>Returns the list of color ids and names</returns>
        IList<Tuple<string, int>> GetColorIds();

        /// <summary>
        /// Gets the selected color set
        /// </summary>
        /// <param name="id">selected color set id</param>
        /// <returns>selected color set</returns>
        IColorSet GetColorSet(int id);

        /// <summary>
        /// Gets the color set ids
        /// </summary>
        /// <returns>color set ids</returns>
        IEnumerable<int> GetColorSetIds();

        /// <summary>
        /// Initialize the color sets
        /// </summary>
        /// <param name="data">color data</param>
        void InitializeData(IList<object> data);

        /// <summary>
        /// Gets the color id by given color name
        /// </summary>
        /// <param name="text">color name</param>
        /// <returns>color id</returns>
        int QueryColorIdByName(string text);

        /// <summary>
        /// Refreshes the color sets
        /// </summary>
        void Refresh();
    }
}
