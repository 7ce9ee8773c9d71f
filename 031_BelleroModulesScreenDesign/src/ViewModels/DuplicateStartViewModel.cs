/*
 * Runs the first duplicate wizard page, where the duplicate settings are checked before moving on.
 * Moving next clears old errors. It then totals how many local variables the duplication would add
 * and compares that with the context's local variable limit. An over-limit total sets a message
 * that blocks the move and records it in the context. A passing check clears the context's list of
 * objects to add before the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DuplicateStartViewModel : FirstDuplicatePageViewModel
    {
        

        /// <summary>
        /// Empty means the last check passed; any text means it failed.
        /// </summary>
        private string _errorMessage;
        #region Properties

        /// <summary>
        /// Null when the assigned context is not a VariableDuplicateContext.
        /// </summary>
        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;

        public string NumberOfDuplicatesTitle => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_GRAPHIC_OBJECT_DUPLICATE_NUMBER_OF_DUPLICATES");

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        #endregion Properties

        #region ScreenDesignDuplicatePageViewModel

        public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "HEADER_DUPLICATE_SETTINGS");

        #endregion ScreenDesignDuplicatePageViewModel

        #region Constructors

        public DuplicateStartViewModel()
        {
            IconName = "action_settings1";
        }

        #endregion Constructors

        #region Methods

        #region AlarmMessageDuplicatePageViewModel

        public override async Task<bool> MoveNextAsync()
        {
            // The objects-to-add list is cleared only after validation passes; a failed check
            // leaves the context untouched apart from its errors.
            if (!await Validate().ConfigureAwait(true))
            {
                return false;
            }
            Context.ClearObjectsToAdd();
            return true;
        }

        #endregion AlarmMessageDuplicatePageViewModel

        #region Validatation

        private async Task<bool> Validate()
        {
            // Both this message and the context's errors are reset first, so a failure from an
            // earlier attempt cannot block a retry.
            ErrorMessage = string.Empty;
            Context.ClearErrors();
            var numberOfVariablesToAdd = await GetNumberOfVariablesToAdd().ConfigureAwait(true);
            // Only a total strictly above the limit fails; equal to the limit passes.
            if (numberOfVariablesToAdd > Context.Limits.LocalVariables)
            {
                var errorMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "ERROR_DUPLICATE_LOCALVAR_COUNT");
                ErrorMessage = string.Format(CultureInfo.InvariantCulture, errorMessage);
                Context.SetError(ErrorMessage);
            }
            // Success is read back from the message, so any path that sets text counts as failure.
            return string.IsNullOrEmpty(ErrorMessage);
        }

        #endregion Validatation
        #endregion Methods

       /// <summary>
       /// Plain variables count once per duplicate. Each array counts as the product of its own
       /// dimensions, also once per duplicate.
       /// </summary>
       private async Task<int> GetNumberOfVariablesToAdd()
        {
            var localService = Context.LocalVariableService;
            // Ids are resolved from the context's page request and range, then the matching
            // variables are streamed in by id and gathered into a list.
            var ids = await localService.GetIdsByRangeAsync<Domain.Core.VariableManagement.LocalVariable>(Context.PageRequest, Context.Range).ConfigureAwait(true);
            var variablesAsync = localService.GetByIdsAsync<Domain.Core.VariableManagement.LocalVariable>(ids, GetOptions.Backup());
            var variables = new List<Domain.Core.VariableManagement.LocalVariable>();
            await foreach (var variable in variablesAsync)
            {
                variables.Add(variable);
            }

            variables = variables.OrderBy(v => v.Name).ToList();
            var totalVariables = variables.Count(v => !v.IsArray) * Context.NumberOfDuplicates;
            // With 2 plain variables, 5 duplicates and arrays "3,4" and "2", the result is 10 +
            // (3*4 + 2)*5 = 80. A non-numeric dimension makes Convert.ToInt32 throw.
            var arrayDimensions = variables.Where(v => v.IsArray).Select(v => v.Dimension.Split(',').Select(i => Convert.ToInt32(i)).Aggregate((a, b) => a * b)).ToArray();
            if (arrayDimensions.Any())
            {
                totalVariables += arrayDimensions.Sum() * Context.NumberOfDuplicates;
            }

            return totalVariables;
        }
    }
}
