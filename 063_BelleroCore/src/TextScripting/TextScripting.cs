using System;
using System.Windows;

namespace Bellero.Core.TextScripting
{
    /// <summary>Whether a text script is being processed; every edit command waits while one is.</summary>
    public static class TextScriptProcessingStatus
    {
        public static bool IsProcessingScript { get; set; }
    }

    /// <summary>Published when the processing of a text script started or ended.</summary>
    public class TextScriptProcessingStateChangedEventArgs
    {
        public TextScriptProcessingStateChangedEventArgs(bool isProcessing)
        {
            IsProcessing = isProcessing;
        }

        public bool IsProcessing { get; }
    }

    /// <summary>The web view a text script runs in.</summary>
    public interface IWebViewWrapper
    {
    }

    /// <summary>Holds the web views of the script editors and the silent view the main window keeps for running scripts.</summary>
    public interface IScriptViewManager : IDisposable
    {
        /// <summary>Ties the script views to the main window.</summary>
        void ConfigureMainWindow(Window mainWindow);

        IWebViewWrapper GetSilentView();
    }
}

namespace Bellero.Core.TextScripting
{
    /// <summary>The editor of a text script, as the shell sees it: whether its code editor has the keyboard focus.</summary>
    public interface ITextScriptEditor
    {
        bool IsEditorFocused();
    }
}
