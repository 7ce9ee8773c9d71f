using System;
using Bellero.Core.UndoRedo;
using Domain.Core.TextScripting;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>What a message to the page of a text script editor asks for (sent as its name).</summary>
    public enum TextScriptMessageType
    {
        FeedbackClick,
        NavigateToSearchedItem,
        Toolchest,
        ScreenToolBar,
        ShowFindWidget,
        ShowReplaceWidget,
        GlobalToolBar,
        Undo,
        Redo,
        EventCreate,
        EventDelete
    }

    /// <summary>A message to the page of a text script editor; a reply carries the same <see cref="Id"/>.</summary>
    public class TextScriptMessage
    {
        public Guid Id { get; set; }

        /// <summary>The text script the message is about.</summary>
        public Context Context { get; set; }

        /// <summary>The name of a <see cref="TextScriptMessageType"/>.</summary>
        public string MessageType { get; set; }

        public object Payload { get; set; }
    }

    /// <summary>A block the editor inserts, or a command of its tool bar (Function, Action, EventType).</summary>
    public class TextScriptAction
    {
        public string Function { get; set; }

        public string Action { get; set; }

        public string EventType { get; set; }
    }

    /// <summary>An event of a screen object whose script the editor creates or deletes.</summary>
    public class TextScriptEventAction : TextScriptAction
    {
        public string SelectedObjectName { get; set; }

        public string SelectedObjectType { get; set; }
    }

    /// <summary>An event of a screen object, as the events view hands it to the text script editor.</summary>
    public class EventInfo
    {
        public string Action { get; set; }

        public string EventType { get; set; }

        public string SelectedObjectName { get; set; }

        public string SelectedObjectType { get; set; }
    }

    /// <summary>A search hit: the section, and which occurrence of the searched text (and of the source path) in it.</summary>
    public class TextScriptNavigateBySectionIdAndOccurrence
    {
        public int SectionId { get; set; }

        public string SourceType { get; set; }

        public int OccurrenceInSectionBySearchedText { get; set; }

        public string SelectedSourcePath { get; set; }

        public int OccurrenceInSectionBySourcePath { get; set; }
    }

    /// <summary>The selected sections are deleted (a delete or the cut of a cut-and-paste).</summary>
    public class TextScriptGlobalDelete
    {
        public TextScriptGlobalDelete(UndoableAction undoableAction)
        {
            UndoableAction = undoableAction;
        }

        public UndoableAction UndoableAction { get; }
    }

    /// <summary>The selected sections are copied; the reply carries them.</summary>
    public class TextScriptGlobalCopy
    {
    }

    /// <summary>Copied sections: pasted into the editor, or the reply to a copy.</summary>
    public class TextScriptGlobalPasteInfo
    {
        public object Data { get; set; }
    }
}

namespace Bellero.TextScriptAgent.MessageHandlers
{
    using Bellero.TextScriptAgent.Common;

    /// <summary>The page's reply once it saved the script after a message.</summary>
    public class SaveDataInfo
    {
        public Guid Id { get; set; }

        public string MessageType { get; set; }

        public object Payload { get; set; }
    }

    /// <summary>The page's reply to a copy: the copied sections.</summary>
    public class TextScriptGlobalCopyDataInfo
    {
        public Guid Id { get; set; }

        public string MessageType { get; set; }

        public TextScriptGlobalPasteInfo Payload { get; set; }
    }
}
