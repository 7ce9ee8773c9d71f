using System.Collections.Generic;
using System.Linq;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Domain.Core.SystemArchitecture;
using SymbolSharing.SymbolSharingModule;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    /// <summary>
    /// Dialog in which the user picks, in system mode, the device of the system project whose symbols an equipment is linked to,
    /// and the scan rate of the symbol variables.
    /// </summary>
    public class DeviceExplorerContentPresenterViewModel : DialogViewModelBase
    {
        private string _selectedScanRate;
        private string _symbolPath;

        public DeviceExplorerContentPresenterViewModel(IUIServiceProvider uiServiceProvider, Equipment equipment, SymbolFileInformation selectedFormat,
            IEnumerable<string> scanRates, string systemModeInfo)
        {
            EquipmentName = equipment?.Name;
            Format = selectedFormat?.DisplayExtension;
            ScanRates = scanRates?.ToList() ?? new List<string>();
            SelectedScanRate = ScanRates.FirstOrDefault();
            SystemModeInfo = systemModeInfo;
        }

        public override DialogContext DialogContext { get; protected set; } = new DialogContext();

        public string EquipmentName { get; }

        public string Format { get; }

        public IList<string> ScanRates { get; }

        public string SelectedScanRate
        {
            get => _selectedScanRate;
            set => SetProperty(ref _selectedScanRate, value);
        }

        /// <summary>The symbol file of the device picked; null until one is.</summary>
        public string SymbolPath
        {
            get => _symbolPath;
            set => SetProperty(ref _symbolPath, value);
        }

        /// <summary>The device picked, as "root/child" device names.</summary>
        public string SystemModeInfo { get; set; }

        protected override bool CanExecuteOkCommand(object obj) => !string.IsNullOrEmpty(SymbolPath);

        protected override System.Threading.Tasks.Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext = new DialogContext { DialogResult = true };
            return base.ExecuteOkAsync(obj);
        }
    }
}
