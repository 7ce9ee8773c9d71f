/*
 * Backs up selected sections of a script by serializing them through the script service into a
 * file in the backup folder. The delete-sections undo later reads that file back by the same name.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    /// <summary>
    /// Backup Data for a Section
    /// </summary>
    internal class SectionBackUpData : CustomBackupData
    {
        private readonly IScriptService _scriptService;
        /// <summary>
        /// Stored by reference, so the caller's collection decides which sections are included at
        /// the time the backup is taken.
        /// </summary>
        private readonly ICollection<int> _sectionIndexes;
        /// <summary>
        /// AddSectionsAsync in DeleteSectionsCommand combines this name with the backup folder, so
        /// renaming it breaks restore.
        /// </summary>
        internal const string SectionFileName = "Sections.dat";

        public SectionBackUpData(IScriptService scriptService, ICollection<int> sectionIndexes)
        {
            ObjectType = ObjectType.Block;
            _scriptService = scriptService;
            _sectionIndexes = sectionIndexes;
        }

        public sealed override ObjectType ObjectType { get; set; }

        public sealed override Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// Serialize sections
        /// </summary>
        /// <param name="backUpFolderPath">Destination folder path</param>
        public override async Task TakeBackUpAsync(
            string backUpFolderPath,
            CancellationToken cancellationToken = default)
        {
            var data =
                await _scriptService.GetSerializeAsStringAsync(new ScriptSectionAdditionalData()
                {
                    SectionsToInclude = _sectionIndexes, IsTextScriptTransform = false
                }).ConfigureAwait(true);

            // WriteAllText overwrites any earlier Sections.dat in that folder.
            File.WriteAllText(Path.Combine(backUpFolderPath, SectionFileName), data);
        }
    }
}
