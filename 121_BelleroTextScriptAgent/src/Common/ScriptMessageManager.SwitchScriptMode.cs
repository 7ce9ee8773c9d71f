using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.TextScripting;

namespace Bellero.TextScriptAgent.Common
{
    public partial class ScriptMessageManager
    {
        /// <summary>Tells the open script views of the store to switch to <paramref name="scriptMode"/>; false without a store or when cancelled.</summary>
        public async Task<bool> SwitchScriptModeAsync(ScriptMode scriptMode, StoreInfo storeInfo, CancellationToken cancellationToken = default)
        {
            if (storeInfo == null || cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            await PostMessageToAllOpenCommunicationManagersAsync("SwitchScriptMode", new { scriptMode = scriptMode.ToString(), storeId = storeInfo.StoreId }).ConfigureAwait(true);
            return true;
        }
    }
}
