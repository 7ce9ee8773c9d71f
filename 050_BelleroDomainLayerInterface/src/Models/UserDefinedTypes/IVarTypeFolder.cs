namespace Bellero.DomainLayer.Interface.Models.UserDefinedTypes
{
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Folder that groups user-defined types. ParentId links it to its parent folder by ID.
    /// </summary>
    public interface IVarTypeFolder : IDataModel, IPropertyObject, IDictionarySerializer
    {
        /// <summary>Gets or sets the identifier field.</summary>
        /// <value>The identifier.</value>
        int ID { get; set; }

        /// <summary>Gets or sets the identifier of parent.</summary>
        /// <value>The Parent identifier.</value>
        int ParentId { get; set; }
    }
}
