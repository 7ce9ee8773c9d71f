namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Flags that restrict user edits on system-defined properties.
    /// </summary>
    public interface ISystemProperties
    {
        /// <summary>
        /// True if the user is allowed to add additional children into the current Property
        /// </summary>
        bool CanUserAddChildren { get; set; }

        /// <summary>
        /// True if the value is movable
        /// </summary>
        bool IsMovable { get; set; }

        /// <summary>
        /// True if properties can be edited
        /// </summary>
        bool IsPropertiesEditable { get; set; }

        /// <summary>
        /// True if a child IProperty can be removed from the current IProperty (should be false usually since it affects a device)
        /// </summary>
        bool IsRemovable { get; set; }

        /// <summary>
        /// Marks a property that the system defines.
        /// </summary>
        bool IsSystem { get; set; }
    }
}
