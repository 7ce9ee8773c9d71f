/*
 * Explorer tree node labelled with a localized caption followed by the number of all user-defined
 * types in parentheses. The count starts at zero and changes only when UpdateCountAsync is
 * awaited. That method asks the variable service for the total, stores it, and raises a change
 * notification for DisplayName so bound views re-read the label.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using FormattableString = System.FormattableString;

namespace Bellero.Modules.Variables.ViewModels
{
    internal class AllUdtExplorerItem : ExplorerItemBase, IChildCountExplorerItem
    {
        private readonly IVariableService _service;
        /// <summary>
        /// Stays zero until the first UpdateCountAsync completes, so the label reads "(0)" until
        /// then.
        /// </summary>
        private int _totalCount;

        public AllUdtExplorerItem(IVariableService service, ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
            _service = service;
        }

        /// <inheritdoc cref="ExplorerItemViewModelBase.DisplayName" />
        public override string DisplayName
        {
            get
            {
                // Invariant formatting keeps the count's digits culture-independent, for example
                // 12 renders as "(12)".
                return FormattableString.Invariant(
                    $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "ALL_UDT_ITEM")} ({_totalCount})");
            }
        }

        /// <summary>
        /// Returns the name of the icon to be used.
        /// </summary>
        public override string IconName => "UserDataTypes";

        public ObjectType ObjectType => ObjectType.UserDefinedType;

        /// <inheritdoc />
        public async Task UpdateCountAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(true) resumes on the captured context, so the notification below is
            // raised there and not on a pool thread.
            var count = await _service.GetAllUdtCountAsync(cancellationToken).ConfigureAwait(true);
            _totalCount = count;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
