namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    /// Name and display name of a selectable entry; Clone returns a deep copy, not a shared
    /// reference.
    /// </summary>
    public interface IDisplayInfo
    {
        /// <summary>
        ///     Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        ///     Deep copies the current <see cref="IDisplayInfo" />.
        /// </summary>
        /// <returns>The copy <see cref="IDisplayInfo" />.</returns>
        IDisplayInfo Clone();
    }
}
