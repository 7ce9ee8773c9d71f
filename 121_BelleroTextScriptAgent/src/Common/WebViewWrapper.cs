using System;
using System.Threading.Tasks;
using Bellero.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>One web view of the script agent: the control and the messages sent to its page.</summary>
    public sealed class WebViewWrapper : IWebViewWrapper, IDisposable
    {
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

        public Task WaitForInitializationAsync() => WebView.EnsureCoreWebView2Async();

        public void Dispose() => WebView.Dispose();
    }
}
