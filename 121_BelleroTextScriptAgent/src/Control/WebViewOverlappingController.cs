using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Web.WebView2.Wpf;

namespace Bellero.TextScriptAgent.Control
{
    /// <summary>
    /// A web view is a native window drawn above every WPF element, so a WPF window part that slides
    /// over it (the auto-hide pane of the docking area) would stay hidden behind it. While the host of
    /// such a part is visible, the registered web views are hidden; they come back when it closes.
    /// </summary>
    public static class WebViewOverlappingController
    {
        private static readonly List<WeakReference<WebView2>> WebViews = new List<WeakReference<WebView2>>();
        private static readonly Dictionary<WebView2, Visibility> HiddenWebViews = new Dictionary<WebView2, Visibility>();
        private static FrameworkElement _overlappingWindowHost;

        /// <summary>Watches <paramref name="host"/> from now on, in place of the one given before.</summary>
        public static void SetOverlappingWindowHost(FrameworkElement host)
        {
            if (_overlappingWindowHost != null)
            {
                _overlappingWindowHost.IsVisibleChanged -= OnHostIsVisibleChanged;
            }

            _overlappingWindowHost = host;
            if (host != null)
            {
                host.IsVisibleChanged += OnHostIsVisibleChanged;
            }

            Update(host != null && host.IsVisible);
        }

        /// <summary>Adds a web view that the host's window part may overlap.</summary>
        public static void RegisterWebView(WebView2 webView)
        {
            WebViews.Add(new WeakReference<WebView2>(webView ?? throw new ArgumentNullException(nameof(webView))));
        }

        private static void OnHostIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => Update((bool)e.NewValue);

        private static void Update(bool hostVisible)
        {
            if (hostVisible)
            {
                WebViews.RemoveAll(reference => !reference.TryGetTarget(out _));
                foreach (var reference in WebViews)
                {
                    if (reference.TryGetTarget(out var webView) && !HiddenWebViews.ContainsKey(webView))
                    {
                        HiddenWebViews[webView] = webView.Visibility;
                        webView.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                foreach (var hidden in HiddenWebViews)
                {
                    hidden.Key.Visibility = hidden.Value;
                }

                HiddenWebViews.Clear();
            }
        }
    }
}
