/*
 * Last page of the duplicate wizard. Each time it becomes active, it builds the duplicate objects
 * if the context has none, counts their leaf variables and puts that number into the localized
 * summary text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels;

public class VariableDuplicateSummaryViewModel : LastPageViewModel
{
    private string _summary;

    public VariableDuplicateSummaryViewModel()
    {
        this.IconName = "action_doc_term_of_use";
    }

    public VariableDuplicateContext Context => this.DuplicateContext as VariableDuplicateContext;

    public string Summary
    {
        get { return this._summary; }
        set { this.SetProperty(ref this._summary, value, nameof(this.Summary)); }
    }

    public string SummaryFooter => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "WIZARD_SUMMARY_INFORMATION");

    public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_SUMMARY");

    public override async Task OnActiveAsync()
    {
        await this.InitSummary().ConfigureAwait(true);
    }

    private async Task InitSummary()
    {
        // Objects are rebuilt only when none are pending, so objects built earlier are reused.
        if (!this.Context.VariablesToCreate.Any())
        {
            await this.Context.CreateDuplicateObjects().ConfigureAwait(true);
        }

        string summaryText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_VARIABLE_COUNT");
        var numberOfAddedVariables = GetItemCount(this.Context.VariablesToCreate);
        this.Summary = string.Format(summaryText, numberOfAddedVariables);
    }

    /// <summary>
    /// Same leaf count as the start page, but a null Children collection also counts as a leaf.
    /// </summary>
    private static int GetItemCount(IEnumerable<Variable> variables)
    {
        return variables.Sum(v => v.Children == null || v.Children.Count == 0 ? 1 : GetItemCount(v.Children));
    }
}
