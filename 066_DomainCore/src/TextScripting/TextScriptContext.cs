using System;
using Domain.Core.Common;

namespace Domain.Core.TextScripting
{
    /// <summary>Which text script a message or an undo step is about: the store and the screen (Guid.Empty before a screen is set).</summary>
    public class Context
    {
        public StoreInfo StoreInfo { get; set; }

        public Guid ScreenId { get; set; }
    }

    /// <summary>How an edit of a text script is named on the undo stack: a localization key and its format arguments.</summary>
    public class TextScriptUndoDescriptionInfo
    {
        public string Type { get; set; }

        public object[] Params { get; set; }
    }

    /// <summary>A range of a section of the script that the editor shows and selects.</summary>
    public class TextScriptNavigationInfo
    {
        public int SectionId { get; set; }

        public int StartLineNumber { get; set; }

        public int EndLineNumber { get; set; }

        public int StartColumn { get; set; }

        public int EndColumn { get; set; }
    }
}
