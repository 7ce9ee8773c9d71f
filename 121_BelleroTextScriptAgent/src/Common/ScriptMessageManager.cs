/*
 * Wraps a message name and its data in one JSON object and posts it to script view pages: every
 * open view, the silent one included, when the manager is a ScriptViewManager, otherwise only a
 * silent view that is a WebViewWrapper. Posting is synchronous, so the returned task is already
 * complete.
 */
using System;
using System.Threading.Tasks;
using Bellero.Core;
using Domain.Core.TextScripting;
using Newtonsoft.Json;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>Sends the designer's messages to the pages of every open script view.</summary>
    public partial class ScriptMessageManager : IScriptMessageManager
    {
        private readonly IScriptViewManager _scriptViewManager;

        public ScriptMessageManager(IScriptViewManager scriptViewManager)
        {
            _scriptViewManager = scriptViewManager ?? throw new ArgumentNullException(nameof(scriptViewManager));
        }

        public Task PostMessageToAllOpenCommunicationManagersAsync(string message, object data)
        {
            // For example, SwitchScriptMode sends
            // {"message":"SwitchScriptMode","data":{"scriptMode":...,"storeId":...}}.
            var json = JsonConvert.SerializeObject(new { message, data });
            if (_scriptViewManager is ScriptViewManager manager)
            {
                foreach (var view in manager.OpenViews)
                {
                    // A view whose browser has not started yet drops the message.
                    view.PostWebMessageAsJson(json);
                }
            }
            else if (_scriptViewManager.GetSilentView() is WebViewWrapper silentView)
            {
                silentView.PostWebMessageAsJson(json);
            }

            return Task.CompletedTask;
        }
    }
}
