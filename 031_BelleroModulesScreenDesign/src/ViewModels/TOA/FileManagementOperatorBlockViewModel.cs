/*
 * Backs the file-management operator block. It exposes the FileManagementOperatorToken and the
 * choice lists for operation, storage type and action on conflict.
 */
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class FileManagementOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors
        public FileManagementOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        public FileManagementOperatorToken Model => GetModel<FileManagementOperatorToken>();

        #endregion

        /// <summary>
        /// The three enum lists are static properties initialised once for the type, so every block
        /// shares the same arrays.
        /// </summary>
        public static IEnumerable FileOperations { get; } =
            System.Enum.GetValues(typeof(FileManagementOperations));

        public static IEnumerable StorageTypes { get; } =
            System.Enum.GetValues(typeof(FileManagementStorageTypes));

        public static IEnumerable ConflictActionTypes { get; } =
            System.Enum.GetValues(typeof(FileManagementActionsOnConflict));
    }
}
