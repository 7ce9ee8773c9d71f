namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Backup data whose objects name resource files: the files are copied beside the backup.</summary>
    public interface ISupportResourceBackup
    {
        /// <summary>Copies the resource files of the backed-up objects under the backup's root folder.</summary>
        void TakeResourceBackUp(string rootFolder);
    }
}
