using Bellero.Core.ApplicationServices;
using SymbolSharing.SymbolSharingModule;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    /// <summary>What the symbol import dialogs return: the symbol file, its format, the scan rate and, in system mode, the device chosen.</summary>
    public class ImportSymbolDialogContext : DialogContext
    {
        public string SourceFileName { get; set; }

        public SymbolFileInformation SelectedFormat { get; set; }

        public string ScanRate { get; set; }

        /// <summary>The device chosen in system mode ("root/child"); null otherwise.</summary>
        public string SystemModeInfo { get; set; }

        /// <summary>The container of the symbol file the symbols are read from; null for the whole file.</summary>
        public string SelectedContainer { get; set; }
    }
}
