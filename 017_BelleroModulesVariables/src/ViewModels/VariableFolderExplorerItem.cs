/*
 * Explorer tree node for one variable folder, labelled with the folder name and a count of its
 * variables. UpdateCountAsync counts variables that are not arrays, have a primitive data type,
 * and belong either to this folder or to any folder in ChildIds. Callers must fill ChildIds before
 * counting, or subfolder contents are left out. The cached count and the renaming method both
 * raise a DisplayName change so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    class VariableFolderExplorerItem : ExplorerItemBase, IChildCountExplorerItem
    {
        private readonly IVariableService _service;

        /// <summary>
        /// Initializes a new instance of the VariableFolderExplorerItem class.
        /// </summary>        
        public VariableFolderExplorerItem(
            IVariableService service,
            Guid folderId,
            string folderName,
            long order,
            ExplorerItemViewModelBase root,
            ExplorerNode parent) :
            base(root, parent)
        {
            // Fails at construction when service is null, rather than later inside
            // UpdateCountAsync.
            _service = service ?? throw new ArgumentNullException(nameof(service));
            FolderId = folderId;
            FolderName = folderName;
            Order = order;
        }

        public Guid FolderId { get; }

        public string FolderName { get; private set; }

        public long Order { get; }

        /// <summary>
        /// Zero until UpdateCountAsync completes; shown only through DisplayName.
        /// </summary>
        private int _totalCount;

        /// <summary>
        /// Ids of folders whose variables are counted as this folder's. Callers may replace the
        /// list or add to it, and its contents are read at count time.
        /// </summary>
        public List<Guid> ChildIds { get; set; } = new List<Guid>();

        public override string DisplayName
        {
            get
            {
                // For example, folder "Pumps" with a count of 12 shows as "Pumps (12)".
                return FormattableString.Invariant($"{FolderName} ({_totalCount})");
            }
        }

        public override string IconName
        {
            get
            {
                return "Folder";
            }
        }

        public ObjectType ObjectType
        {
            get
            {
                return ObjectType.VariableFolder;
            }
        }

        public bool IsSymbolFolder { get; set; }
        public string SymbolFilePath { get; set; }
        public string SymbolFileFormat { get; set; }

        public async Task UpdateCountAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // A variable in a child folder counts only if its folder id is in ChildIds. Array
            // variables and variables of non-primitive types are skipped, even when they sit in
            // this folder.
            int total = await _service.GetCountAsync<Variable>(v =>
                !v.IsArray &&
                VariableType.PrimitiveTypeNames.Contains(v.DataType) &&
                (v.FolderId == FolderId || ChildIds.Contains(v.FolderId.Value)),
                GetCountOptions.Optimized(), cancellationToken).ConfigureAwait(true);
            _totalCount = total;
            // Raised after the field write so listeners read the new count.
            OnPropertyChanged(nameof(DisplayName));
        }

        internal void UpdateFolderName(string folderName)
        {
            // FolderName has a private setter, so this is the only way shown to rename the folder
            // after construction. The notification keeps the label current.
            FolderName = folderName;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
