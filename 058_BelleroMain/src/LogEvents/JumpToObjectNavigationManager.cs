using Bellero.Core.ViewManagement;

namespace Bellero.Main.LogEvents
{
    /// <summary>Opens the view of an object that an entry of the feedback zone or cross references points at (no compiled caller asks more of it yet).</summary>
    public class JumpToObjectNavigationManager : IJumpToObjectNavigationManager
    {
    }
}
