using Bellero.SharedInterfaces.Events;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A brush value
    /// </summary>
    public interface IBrushValue : IPropertyValue, IDictionarySerializer
    {
        /// <summary>
        /// A fixed color
        /// </summary>
        bool IsColor { get; }

        /// <summary>
        /// An index into a theme
        /// </summary>
        bool IsColorIndex { get; }

        /// <summary>
        /// <see cref="BrushTypes" />
        /// </summary>
        int Type { get; }

        /// <summary>
        /// Raised with ErrorIdentifierArgs, where RaiseError false means the named error has
        /// cleared.
        /// </summary>
        event System.EventHandler<ErrorIdentifierArgs> NotifyError;
    }
}
