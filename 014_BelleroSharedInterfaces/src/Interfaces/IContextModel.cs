namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// The context menu item to be displayed and executed in the context menu
    /// </summary>
    public interface IContextModel
    {
        /// <summary>
        /// Display text
        /// </summary>
        string CommandName { get; set; }

        /// <summary>
        /// Display key used for localization
        /// </summary>
        string DisplayKey { get; set; }

        /// <summary>
        /// Whether the menu item is enabled or disabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Whether the menu item is visible or hidden
        /// </summary>
        bool IsVisible { get; set; }
    }
}
