using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Bellero.Core;
using Domain.Core.TextScripting;
using Microsoft.Web.WebView2.Wpf;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>
    /// Holds the web views of the script agent. The silent view has no window of its own: it is
    /// created on first use and lives as long as the main window.
    /// </summary>
    public class ScriptViewManager : IScriptViewManager
    {
        private readonly List<WebViewWrapper> _views = new List<WebViewWrapper>();
        private WebViewWrapper _silentView;

        /// <summary>The window the script views belong to; the shell disposes this manager when it closes.</summary>
        public Window MainWindow { get; private set; }

        public void ConfigureMainWindow(Window mainWindow)
        {
            MainWindow = mainWindow ?? throw new ArgumentNullException(nameof(mainWindow));
        }

        public IWebViewWrapper GetSilentView()
        {
            if (_silentView == null)
            {
                _silentView = new WebViewWrapper(new WebView2 { Visibility = Visibility.Collapsed });
                _views.Add(_silentView);
            }

            return _silentView;
        }

        public IWebViewWrapper CreateWebView(ITextScriptEditor editor)
        {
            // The view's data context is its editor: the shell reads it to know whether the
            // focused web view is a text script editor.
            var view = new WebViewWrapper(new WebView2 { DataContext = editor ?? throw new ArgumentNullException(nameof(editor)) });
            _views.Add(view);
            return view;
        }

        public void RemoveWebView(IWebViewWrapper webView)
        {
            if (webView is WebViewWrapper view && _views.Remove(view))
            {
                view.Dispose();
            }
        }

        public ITextScriptEditor GetTextScriptEditor(Context context)
        {
            return _views.Select(v => v.WebView.DataContext).OfType<ITextScriptEditor>()
                .FirstOrDefault(e => e.Context != null && context != null && e.Context.ScreenId == context.ScreenId && Equals(e.Context.StoreInfo, context.StoreInfo));
        }

        /// <summary>The views that are open now, the silent view among them.</summary>
        public IReadOnlyList<WebViewWrapper> OpenViews => _views;

        public void Dispose()
        {
            foreach (var view in _views)
            {
                view.Dispose();
            }

            _views.Clear();
            _silentView = null;
        }
    }
}
