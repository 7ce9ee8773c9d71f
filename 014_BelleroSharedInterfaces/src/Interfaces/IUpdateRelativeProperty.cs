using System.ComponentModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A property object implementing this interface will try to update relative properties whenever a property is changed
    /// </summary>
    public interface IUpdateRelativeProperty
    {
        /// <summary>
        /// Somehow this event is same as OnPropertyChanged in each object.
        /// This event is raised only for shape objects in PropertyInspector.UpdateRelativePropertyHandler function
        /// </summary>
        event PropertyChangedEventHandler PropertyChangedForRelativeProperty;
    }
}
