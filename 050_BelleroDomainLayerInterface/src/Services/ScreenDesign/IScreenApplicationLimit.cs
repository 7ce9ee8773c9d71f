using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines members for screen application limit
    /// </summary>
    public interface IScreenApplicationLimit : IScreenObjectLimit
    {
        /// <summary>
        /// Whether the given count of panel is possible to create or not in a project
        /// </summary>
        /// <param name="count">count of the panel</param>
        /// <returns>Whether the count of panel is possible to create or not</returns>
        bool CanAddScreen(int count);

        /// <summary>
        /// Creates the screen max info message
        /// </summary>
        void CreateScreenMaxInfoMessage();

        /// <summary>
        /// Gets the windows image limit
        /// </summary>
        int WindowsImageLimit { get; }

        /// <summary>
        /// Gets the linux image limit
        /// </summary>
        int LinuxImageLimit { get; }
    }
}
