using Bellero.DomainLayer.Interface.Defines;
using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// ITrendGraph extends from IEditor<TrendGraphModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<TrendGraphModel> interface.
    /// TrendGraphModel provides the model implementations for Trend Graph.    
    /// </summary>
    public interface ITrendGraph : IEditor<TrendGraphModel>
    {   
        #region Functions

        /// <summary>
        /// Adds a graph condition at the given row index.
        /// </summary>
        void AddGraphCondition(int row);

        /// <summary>
        /// Removes the graph condition at the given row index.
        /// </summary>
        void DeleteGraphCondition(int row);

        #endregion
    }
}
