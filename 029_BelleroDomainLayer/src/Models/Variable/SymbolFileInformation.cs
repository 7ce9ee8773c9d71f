namespace Bellero.DomainLayer.Models.Variable
{
    using System;
    using System.Collections.Concurrent;

    using Bellero.DomainLayer.Interface.Models.Variable;

    using Bellero.DomainLayer.Interface.Models;
    using JaldeMex.SymbolSharing;

    /// <summary>
    /// Holds the Symbol File Information for the OpenSymbol File Dialog
    /// </summary>
    internal class SymbolFileInformation : ISymbolFileInformation
    {
        /// <summary>
        /// File extension, i.e. *.l5k
        /// </summary>
        private string fileExtension;

        /// <summary>
        /// Index of the file extension, i.e. 0
        /// </summary>
        private int fileExtensionIndex;

        /// <summary>
        /// File Open Dialog Filter Text
        /// </summary>
        private string fileOpenFilterText;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mfileExtension"></param>
        /// <param name="mfileExtensionIndex"></param>
        /// <param name="fileOpenFilterText"></param>
        /// <param name="owner"></param>
        /// <param name="displayText"></param>
        public SymbolFileInformation(
            string mfileExtension,
            int mfileExtensionIndex,
            string fileOpenFilterText,
            LinkFormat owner,
            string displayText)
        {
            // Values are stored as given; an extension or filter text of null means the default is
            // used, per the property docs.
            this.FileExtension = mfileExtension;
            this.FileExtensionIndex = mfileExtensionIndex;
            this.FileOpenFilterText = fileOpenFilterText;
            this.DisplayExtension = displayText;
            // Owner ties this file description to the LinkFormat that provides it.
            this.Owner = owner;
        }

        /// <summary>
        /// Filter text based on the Symbol Import
        /// </summary>
        public string DisplayExtension { get; set; }

        /// <summary>
        /// Extension to enable (null to use the default extension)
        /// </summary>
        public string FileExtension
        {
            get
            {
                return this.fileExtension;
            }

            set
            {
                this.fileExtension = value;
            }
        }

        /// <summary>
        /// Start index of the file extension
        /// </summary>
        public int FileExtensionIndex
        {
            // Holds the extension's index as given; nothing here checks its range.
            get
            {
                return this.fileExtensionIndex;
            }

            set
            {
                this.fileExtensionIndex = value;
            }
        }

        /// <summary>
        /// Extension to enable (null to use the default filter text)
        /// </summary>
        public string FileOpenFilterText
        {
            get
            {
                return this.fileOpenFilterText;
            }

            set
            {
                this.fileOpenFilterText = value;
            }
        }

        /// <summary>
        /// Symbol File Owner
        /// </summary>
        public LinkFormat Owner { get; set; }
    }
}
