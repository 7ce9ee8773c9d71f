using System;
using System.Threading.Tasks;
using System.Windows;
using Domain.Core.TextScripting;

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
}

namespace Bellero.Core
{
    /// <summary>The web view a text script editor (or the silent runner) shows its page in.</summary>
    public interface IWebViewWrapper
    {
        /// <summary>Gives the keyboard focus to the web view.</summary>
        void SetWebViewFocus();

        /// <summary>Completes when the browser of the view has started and its page can take messages.</summary>
        Task WaitForInitializationAsync();
    }

    /// <summary>Holds the web views of the script editors and the silent view the main window keeps for running scripts.</summary>
    public interface IScriptViewManager : IDisposable
    {
        /// <summary>Ties the script views to the main window.</summary>
        void ConfigureMainWindow(Window mainWindow);

        IWebViewWrapper GetSilentView();

        /// <summary>Creates the web view of <paramref name="editor"/>; it is open until <see cref="RemoveWebView"/>.</summary>
        IWebViewWrapper CreateWebView(ITextScriptEditor editor);

        void RemoveWebView(IWebViewWrapper webView);

        /// <summary>The open editor of the text script <paramref name="context"/> names; null when none is open.</summary>
        ITextScriptEditor GetTextScriptEditor(Context context);
    }

    /// <summary>The editor of a text script, as the shell and its page's messages see it.</summary>
    public interface ITextScriptEditor
    {
        IWebViewWrapper WebViewWrapper { get; }

        Context Context { get; }

        bool IsProcessingScript { get; set; }

        bool IsEditorFocused();

        void HandleIsEditorFocused(bool isEditorFocused);

        void HandleSectionSelection(bool isSectionSelected);

        void HandleTextEditorStatus(bool isProcessingScript);

        Task PushToUndoStackAsync(TextScriptUndoDescriptionInfo textScriptUndoDescriptionInfo, string dataAsString);

        /// <summary>Replays <paramref name="data"/> in the editor, as an undo (true) or a redo (false).</summary>
        Task PerformUndoCommandAsync(bool isUndo, object data);
    }
}
