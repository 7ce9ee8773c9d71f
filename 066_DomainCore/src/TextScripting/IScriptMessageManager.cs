using System.Threading.Tasks;

namespace Domain.Core.TextScripting
{
    /// <summary>
    /// Passes messages to the communication managers of the open script views.
    /// </summary>
    public interface IScriptMessageManager
    {
        /// <summary>Sends <paramref name="message"/> with its <paramref name="data"/> to every open communication manager.</summary>
        Task PostMessageToAllOpenCommunicationManagersAsync(string message, object data);
    }
}
