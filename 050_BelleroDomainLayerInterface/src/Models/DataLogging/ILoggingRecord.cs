using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.DataLogging
{
    /// <summary>
    ///     Represents a logging record.
    /// </summary>
    public interface ILoggingRecord: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int Id { get; set; }

        /// <summary>
        ///     Gets or sets the logging group identifier.
        /// </summary>
        /// <value>The logging group identifier.</value>
        int LoggingGroupId { get; set; }

        /// <summary>
        ///     Gets or sets the name of the variable.
        /// </summary>
        /// <value>The name of the variable.</value>
        string VariableName { get; set; }
    }
}
