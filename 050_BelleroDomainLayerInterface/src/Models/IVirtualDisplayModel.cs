using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IVirtualDisplayModel extends from IModel model interface class.
    /// This interface allows to perofrm CRUD operations on a Virtual Display model object.
    /// </summary>
    public interface IVirtualDisplayModel : IModel
    {   
        #region Event
        /// <summary>
        /// Raised when the dynamic display changes.
        /// </summary>
        event EventHandler DynamicDisplayChange;

        #endregion

        #region Function

        /// <summary>
        /// Takes a metadata dictionary together with the property factory used to build properties
        /// from it.
        /// </summary>
        void InitializeMetaData(IDictionary<string, object> data, IPropertyFactory propFactory);
        void RefreshPreview();
        /// <summary>
        /// Returns the metadata in the form that InitializeMetaData takes.
        /// </summary>
        IDictionary<string, object> GetModelMetadata();
        #endregion
    }
}
