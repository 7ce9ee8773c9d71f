using Bellero.DomainLayer.Interface.Defines;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// ITrendGraphModel extends from IModel model interface class.
    /// This interface allows to perofrm CRUD operations on a Trend Graph model object.
    /// </summary>
    public interface ITrendGraphModel : IModel
    {
        #region Function

        /// <summary>
        /// Adds a graph condition at the given row index.
        /// </summary>
        void AddGraphCondition(int row);

        void DeleteGraphCondition(int row);

        #endregion
    }
}
