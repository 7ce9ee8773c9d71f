using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Serialization;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Backup data that is already serialized (an editor's state as text): it is written as it is into the backup folder.</summary>
    public class SerializedBackupData : CustomBackupData
    {
        public string SerializedData { get; set; }

        /// <summary>Writes <see cref="SerializedData"/> as the step's data file, read back by <see cref="Serializer.DeserializeFromFile(string)"/>.</summary>
        public override Task TakeBackUpAsync(string backUpFolderPath, CancellationToken cancellationToken = default)
        {
            Serializer.SerializeToFile<object>(SerializedData, Path.Combine(backUpFolderPath, UndoRedoConstants.UndoRedoDataTempFileName));
            return Task.CompletedTask;
        }
    }
}
