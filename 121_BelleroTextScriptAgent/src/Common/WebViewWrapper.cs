using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Bellero.Core;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>One web view of the script agent: the control and the messages sent to its page.</summary>
    public sealed class WebViewWrapper : IWebViewWrapper, IDisposable
    {
        private readonly ConcurrentDictionary<Guid, TaskCompletionSource<string>> _pendingReplies = new ConcurrentDictionary<Guid, TaskCompletionSource<string>>();
        private Task _initialization;

        public WebViewWrapper(WebView2 webView)
        {
            WebView = webView ?? throw new ArgumentNullException(nameof(webView));
        }

        public WebView2 WebView { get; }

        /// <summary>
        /// Sends a JSON message to the page. A view whose browser is not started yet has no page
        /// to receive it, and the message is dropped.
        /// </summary>
        public bool PostWebMessageAsJson(string json)
        {
            if (WebView.CoreWebView2 == null)
            {
                return false;
            }

            WebView.CoreWebView2.PostWebMessageAsJson(json);
            return true;
        }

        public void SetWebViewFocus() => WebView.Focus();

        /// <summary>Starts the browser once; from then on the page's replies are matched to the messages waiting for them.</summary>
        public Task WaitForInitializationAsync()
        {
            return _initialization ??= InitializeAsync();
        }

        /// <summary>Sends <paramref name="message"/> and completes with the page's reply (the JSON message with the same id).</summary>
        public async Task<string> SendAndWaitForReplyAsync(TextScriptMessage message)
        {
            var reply = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pendingReplies[message.Id] = reply;
            await WaitForInitializationAsync().ConfigureAwait(true);
            if (!PostWebMessageAsJson(JsonConvert.SerializeObject(message)))
            {
                _pendingReplies.TryRemove(message.Id, out _);
                throw new InvalidOperationException("The script view has no page to send the message to.");
            }

            return await reply.Task.ConfigureAwait(true);
        }

        public void Dispose()
        {
            foreach (var reply in _pendingReplies.Values)
            {
                reply.TrySetCanceled();
            }

            _pendingReplies.Clear();
            WebView.Dispose();
        }

        private async Task InitializeAsync()
        {
            await WebView.EnsureCoreWebView2Async().ConfigureAwait(true);
            WebView.CoreWebView2.WebMessageReceived += OnWebMessageReceived;
        }

        private void OnWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            var json = e.WebMessageAsJson;
            var id = JObject.Parse(json)["Id"]?.ToObject<Guid?>();
            if (id != null && _pendingReplies.TryRemove(id.Value, out var reply))
            {
                reply.TrySetResult(json);
            }
        }
    }

    /// <summary>Messages to the page of a script view.</summary>
    public static class WebViewWrapperExtensions
    {
        /// <summary>Sends <paramref name="message"/> once the view's browser has started.</summary>
        public static async Task PostMessageAsync(this IWebViewWrapper webView, TextScriptMessage message)
        {
            var view = AsWrapper(webView);
            await view.WaitForInitializationAsync().ConfigureAwait(true);
            view.PostWebMessageAsJson(JsonConvert.SerializeObject(message));
        }

        /// <summary>Sends <paramref name="message"/> and reads the page's reply as <typeparamref name="T"/>.</summary>
        public static async Task<T> InvokeAsync<T>(this IWebViewWrapper webView, TextScriptMessage message)
        {
            var reply = await AsWrapper(webView).SendAndWaitForReplyAsync(message).ConfigureAwait(true);
            return JsonConvert.DeserializeObject<T>(reply);
        }

        private static WebViewWrapper AsWrapper(IWebViewWrapper webView)
        {
            return webView as WebViewWrapper ?? throw new ArgumentException("Not a view of the script agent.", nameof(webView));
        }
    }
}
