namespace Bellero.Modules.UserManagement.FileDialog
{
    using FileDialogExtenders;

    using Bellero.Utilities;

    /// <summary>
    /// The part of the users' export save dialog that carries its folder, caption and the chosen file. An export
    /// changes nothing in the project, so unlike the import's control it shows no note on undo and redo.
    /// </summary>
    [CoverageExcludeAttribute]
    public class ExportUserFileDialogControl : FileDialogControlBase
    {
    }
}
