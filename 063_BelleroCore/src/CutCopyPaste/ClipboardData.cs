using System.Collections.Generic;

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
        public ClipboardInfo(object data)
        {
            Data = data;
        }

        /// <summary>The copied data: a <see cref="BackupData"/> or an <see cref="IManifoldBackupData"/>.</summary>
        public object Data { get; }

        /// <summary>The copied objects' backup data (of data of several kinds, that of the objects copied themselves).</summary>
        public PropertyObjectBackupData ClipboardData => Data as PropertyObjectBackupData ?? (Data as ManifoldBackupData)?.BackupData as PropertyObjectBackupData;

        /// <summary>The file the copied objects were written to; a paste reads them back from it.</summary>
        public string ClipboardFilePath { get; set; }

        /// <summary>The files the objects copied with <see cref="ClipboardFilePath"/>'s were written to, one per kind of object.</summary>
        public IDictionary<Domain.Core.Common.ObjectType, string> ManifoldClipboardFilePaths { get; } = new Dictionary<Domain.Core.Common.ObjectType, string>();
    }

    /// <summary>An editor whose insert commands also depend on the clipboard.</summary>
    public interface ISupportsInsertAsPaste
    {
        void RaiseCanExecuteChanged();
    }
}
