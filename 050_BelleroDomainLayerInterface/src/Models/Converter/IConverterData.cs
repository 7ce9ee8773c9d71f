using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Converter
{
    /// <summary>
    ///     Represents converter data
    /// </summary>
    public interface IConverterData: IDataModel, IPropertyObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; set; }

        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int Id { get; set; }

        /// <summary>
        ///     Sets the properties of converter.
        /// </summary>
        /// <param name="collection">The collection.</param>
        void SetProperties(IPropertyCollection collection);
    }
}
