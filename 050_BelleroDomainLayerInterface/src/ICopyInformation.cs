namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// What a copy puts on the clipboard: the copied data, the kind of action and the copying
    /// process's details.
    /// </summary>
    public interface ICopyInformation
    {
        object ClipboardData { get; set; }

        CopyPasteActionType CopyPasteAction { get; set; }

        ICopyProjectInformation CopyProjectDetail { get; set; }
    }

    /// <summary>
    /// The application and project a copy was made in, read on paste to tell whether it may be pasted here.
    /// </summary>
    public interface ICopyProjectInformation
    {
        int ApplicationID { get; set; }

        string ApplicationName { get; set; }

        bool CanPasteAcrossApplication { get; set; }

        CopyModelType CopiedModelType { get; set; }

        string ProjectVersion { get; set; }

        string SpecialModelTypeCheck { get; set; }
    }
}
