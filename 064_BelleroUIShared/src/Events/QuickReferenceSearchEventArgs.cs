using System;

namespace Bellero.UI.Shared.Events
{
    /// <summary>
    /// Where a quick reference search starts: from a variable, from the project's objects (a converter), from the screen
    /// designer, or from a binding of one kind (VL value, XG graphic object, BL list, AL alarm).
    /// </summary>
    public enum QuickReferenceSearchSourceType
    {
        Variable,
        Project,
        QuickReferenceSearchSourceTypeScreenDesigner,
        VL,
        XG,
        BL,
        AL
    }

    /// <summary>Asks the cross-reference view to search the places that use a name.</summary>
    public class QuickReferenceSearchEventArgs
    {
        public string SearchText { get; set; }

        public QuickReferenceSearchSourceType QuickReferenceSearchSourceType { get; set; }

        /// <summary>The screen or content the searched object stands in.</summary>
        public int ScreenOrContentId { get; set; }

        public bool IsContent { get; set; }

        public Guid? ScreenUniqueId { get; set; }
    }
}
