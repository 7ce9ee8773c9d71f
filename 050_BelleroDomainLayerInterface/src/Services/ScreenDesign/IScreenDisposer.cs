using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines members for screen disposer
    /// </summary>
    public interface IScreenDisposer : System.IDisposable
    {
        /// <summary>
        /// Event to notify the state change of the disposer
        /// </summary>
        event ScreenDisposerStateChanged StateChanged;

        /// <summary>
        /// Checks whether the screen is present or not
        /// </summary>
        /// <param name="type">screen type</param>
        /// <param name="id">screen id</param>
        /// <returns>Whether the screen is present or not</returns>
        bool ContainsScreen(Interface.ScreenDesignItemType type, int id);

        /// <summary>
        /// Gets count of candidate for the specific type
        /// </summary>
        /// <param name="type">type of candidate</param>
        /// <returns>count of candidate</returns>
        int CountOfCandidate(Interface.ScreenDesignItemType type);

        /// <summary>
        /// Saves the screen even if the selected panel is disabled to save the unloaded screen
        /// </summary>
        /// <returns>Save success or failure</returns>
        bool ForceSaveAndDispose();

        /// <summary>
        /// Initializes the screen disposer
        /// </summary>
        /// <param name="callbackContext">synchronization context</param>
        /// <param name="screenService">screen service</param>
        void Initialize(System.Threading.SynchronizationContext callbackContext, IScreenService screenService);

        /// <summary>
        /// Gets key of candidate
        /// </summary>
        /// <param name="type">candidate type</param>
        /// <returns>key of candidate</returns>
        System.Collections.Generic.IEnumerable<int> KeysOfCandidate(Interface.ScreenDesignItemType type);

        /// <summary>
        /// Registers the given screen for firing screen dispose event
        /// </summary>
        /// <param name="screen">screen instance</param>
        /// <returns>whether the given dispose registered successfully or not</returns>
        bool RegisterDispose(IScreenModel screen);

        /// <summary>
        /// Shuts down the screen disposer
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Tries to remove the given screen if it is already available
        /// </summary>
        /// <param name="type">screen type</param>
        /// <param name="id">screen id</param>
        /// <returns>screen model</returns>
        IScreenModel TryRemoveScreen(Interface.ScreenDesignItemType type, int id);
    }
}
