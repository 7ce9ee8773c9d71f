namespace Bellero.Core.CutCopyPaste
{
    /// <summary>What an editor copies: the data it can paste back later.</summary>
    public class BackupData
    {
    }

    /// <summary>Copied data made of several kinds of objects at once; the clipboard keeps it apart from plain backup data.</summary>
    public interface IManifoldBackupData
    {
    }

    /// <summary>What the clipboard holds, as the editors are asked whether they can paste it.</summary>
    public class ClipboardInfo
    {
    }

    /// <summary>An editor whose insert commands also depend on the clipboard.</summary>
    public interface ISupportsInsertAsPaste
    {
        void RaiseCanExecuteChanged();
    }
}
