using System.ComponentModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Value container interface
    /// </summary>
    public interface IValueContainer : INotifyPropertyChanged
    {
        /// <summary>
        /// An untyped payload that raises change notifications.
        /// </summary>
        object Data { get; set; }
    }
}
