/*
 * First page of the duplicate wizard. Before it moves on, it resets the context's errors, has the
 * context build the duplicate objects and checks them against the limits. If the context reports
 * too many duplicates, or the leaf count is more than the remaining room, the page shows a
 * localized error and stays. Otherwise it clears the context's variables to add and moves on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels;

public class VariableDuplicateStartViewModel : FirstDuplicatePageViewModel
{
    private string _errorMessage;

    public VariableDuplicateStartViewModel()
    {
        this.IconName = "action_settings1";
    }

    public VariableDuplicateContext Context => this.DuplicateContext as VariableDuplicateContext;

    public string ErrorMessage
    {
        get => this._errorMessage;
        set => this.SetProperty(ref this._errorMessage, value, nameof(this.ErrorMessage));
    }

    public string NumberOfDuplicatesTitle => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TEXT_NO_OF_DUPLICATES");

    public override async Task<bool> MoveNextAsync()
    {
        if (!await this.ValidateAsync().ConfigureAwait(true))
        {
            return false;
        }

        this.Context.ClearVariablesToAdd();
        return true;
    }

    private async Task<bool> ValidateAsync()
    {
        // Earlier error state is reset first, so an older failure does not block a new attempt.
        this.ErrorMessage = string.Empty;
        this.Context.HasDuplicateVariableExceededCount = false;
        this.Context.ClearErrors();

        await this.Context.CreateDuplicateObjects().ConfigureAwait(true);

        long numberOfDuplicates = 0;
        numberOfDuplicates = GetDuplicateCount(this.Context.VariablesToCreate);

        // The exceeded flag selects the maximum-duplicates message; otherwise the count is over
        // the room left, for example 12 new leaves against Limits.Variables of 10.
        if (this.Context.HasDuplicateVariableExceededCount || numberOfDuplicates > this.Context.Limits.Variables)
        {
            this.Context.ClearVariablesToAdd();
            this.ErrorMessage = this.Context.HasDuplicateVariableExceededCount ? LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_MAX_LIMIT_VARIABLE")
                : LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "ERROR_DUPLICATE_OBJECT_COUNT");
            this.Context.SetError(this.ErrorMessage);
            return false;
        }

        return true;
    }

    public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "HEADER_DUPLICATE_SETTINGS");
    
    /// <summary>
    /// Counts leaves only: a variable with no children counts 1, and a parent counts its leaves but
    /// not itself. A structure with two members, one of which has three members, counts 1 + 3 = 4.
    /// </summary>
    private static int GetDuplicateCount(IEnumerable<Variable> variables)
    {
        return variables.Sum(v => v.Children.Count == 0 ? 1 : GetDuplicateCount(v.Children));
    }
}
