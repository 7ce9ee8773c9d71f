using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using System;

namespace Bellero.Infrastructure
{
    /// <summary>
    /// Class representing symbol link file infomation
    /// </summary>
    public class SymbolLinkFileInformation
    {
        /// <summary>
        /// Plain holder passed along when a symbol file is linked to a piece of equipment; every
        /// field can be replaced after construction.
        /// </summary>
        private bool mIsShowDialog;

        private IEquipment mSelectedEquipment;

        private ISymbolFileInformation mSelectedFileType;

        private string mfileName;

        /// <summary>
        /// Constructor of SymbolLinkFileInformation
        /// </summary>
        /// <param name="fileName">Path of file</param>
        /// <param name="selectedFileType">Type of file</param>
        /// <param name="selectedEquipment">Equipment</param>
        public SymbolLinkFileInformation(string fileName, ISymbolFileInformation selectedFileType, IEquipment selectedEquipment, bool isShowDialog)
        {
            // No argument is checked, so null file name, file type or equipment are stored as
            // given.
            mfileName = fileName;
            mSelectedFileType = selectedFileType;
            mSelectedEquipment = selectedEquipment;
            mIsShowDialog = isShowDialog;
        }

        /// <summary>
        /// Fil path
        /// </summary>
        public string FileName
        {
            get => mfileName;
            set => mfileName = value;
        }
        /// <summary>
        /// IsShowDialog
        /// </summary>
        public bool IsShowDialog
        {
            get => mIsShowDialog;
            set => mIsShowDialog = value;
        }
        /// <summary>
        /// Equipment
        /// </summary>
        public IEquipment SelectedEquipment
        {
            get => mSelectedEquipment;
            set => mSelectedEquipment = value;
        }
        /// <summary>
        /// Type of file
        /// </summary>
        public ISymbolFileInformation SelectedFileType
        {
            get => mSelectedFileType;
            set => mSelectedFileType = value;
        }
    }
}
