/*
 * Explorer tree node for the scan-rate folder, labelled with localized text and the number of scan
 * rates. UpdateCountAsync asks the scan-rate service for the count of ScanRate objects, caches it
 * and raises a DisplayName change so the label refreshes. The label shows 0 until the first update
 * finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using System.Runtime.CompilerServices;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class ScanRateExplorerItem : ExplorerItemBase, IChildCountExplorerItem
    {
        /// <summary>
        /// Cached result of the last UpdateCountAsync; it starts at 0.
        /// </summary>
        private int _scanRateCount;
        private readonly IScanRateService _scanRateService;

        public ScanRateExplorerItem(
            IScanRateService service,
            ExplorerItemViewModelBase root, 
            ExplorerNode parent) :
            base(root, parent)
        {
            _scanRateService = service;            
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
                return ObjectType.ScanRates;
            }
        }

        public override string DisplayName
        {
            get
            {
                // A count of 7 yields the localized text followed by " (7)", with the digits
                // formatted in the invariant culture.
                return FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_ALL_SCAN_RATES")} ({_scanRateCount})");
            }
        }

        public async Task UpdateCountAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Resuming on the captured context keeps the state update and notification on the
            // caller's context.
            int total = await _scanRateService.GetAllCountAsync<ScanRate>(cancellationToken).ConfigureAwait(true);
            _scanRateCount = total;
            // Needed because DisplayName is derived from the cached count.
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
