using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.SharedInterfaces.Models
{
    /// <summary>
    /// One context menu command as the configuration file lists it; shown and enabled unless the
    /// file says otherwise.
    /// </summary>
    public class ContextModel : IContextModel
    {
        public string CommandName { get; set; }

        public string DisplayKey { get; set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsVisible { get; set; } = true;
    }
}
