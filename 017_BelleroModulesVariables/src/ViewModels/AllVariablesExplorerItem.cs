/*
 * Explorer tree node showing a localized "all variables" label with the total variable count in
 * parentheses. The count is cached in a field and shows 0 until UpdateCountAsync asks the variable
 * service for the total. UpdateCountAsync then stores the result and raises a change notification
 * for DisplayName so bound views reread the label.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    class AllVariablesExplorerItem : ExplorerItemBase, IChildCountExplorerItem
    {
        private readonly IVariableService _service;

        /// <summary>
        /// Initializes a new instance of the AllVariablesExplorerItem class.
        /// </summary>        
        public AllVariablesExplorerItem(
            IVariableService service, 
            ExplorerItemViewModelBase root, 
            ExplorerNode parent) :
            base(root, parent)
        {
            _service = service;
        }

        /// <summary>
        /// Holds the last count fetched by UpdateCountAsync; it is read only when DisplayName
        /// builds its label.
        /// </summary>
        private int _totalCount;
        
        public override string DisplayName
        {
            get
            {
                // Invariant formatting keeps the count digits independent of culture, so a count
                // of 1234 always appears as "(1234)" after the localized text.
                return FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLES_ALLFOLDERS")} ({_totalCount})");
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
                return ObjectType.AllVariables;
            }
        }

        public async Task UpdateCountAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(true) resumes on the captured context, so the field write and the
            // notification below run on the caller's context.
            int total = await _service.GetAllVariableCountAsync(cancellationToken: cancellationToken).ConfigureAwait(true);
            _totalCount = total;
            // DisplayName is computed and not stored, so without this notification bound views
            // would keep showing the old count.
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
