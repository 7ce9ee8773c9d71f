using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.TextScripting
{
    /// <summary>
    /// Passes messages to the communication managers of the open script views.
    /// </summary>
    public interface IScriptMessageManager
    {
        /// <summary>Sends <paramref name="message"/> with its <paramref name="data"/> to every open communication manager.</summary>
        Task PostMessageToAllOpenCommunicationManagersAsync(string message, object data);

        /// <summary>Switches the scripts of the store to <paramref name="scriptMode"/>; false when the switch was not made.</summary>
        Task<bool> SwitchScriptModeAsync(ScriptMode scriptMode, StoreInfo storeInfo, CancellationToken cancellationToken = default);
    }
}
