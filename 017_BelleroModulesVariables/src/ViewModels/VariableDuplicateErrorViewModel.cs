/*
 * Wizard page that lists the errors gathered in the shared VariableDuplicateContext, with a danger
 * icon and a localized warning title; it is skipped when there is nothing to report.
 */
using System.Threading.Tasks;
using Bellero.Core.Duplicate;

namespace Bellero.Modules.Variables.ViewModels;

public class VariableDuplicateErrorViewModel : IntermediateDuplicatePageViewModel
{
    public VariableDuplicateErrorViewModel()
    {
        this.IconName = "general_danger_wired";
    }

    public VariableDuplicateContext Context => this.DuplicateContext as VariableDuplicateContext;

    public override string Title => Bellero.Core.Localization.LocalizationTextProvider.Default.GetLocalizedText(
                                                    "Bellero.Variable.Localization",
                                                    "TXT_ERRORS_WARNING");

    /// <summary>
    /// The page can be skipped only when ErrorItems is null or empty.
    /// </summary>
    public override Task<bool> CanSkipAsync()
    {
        return Task.FromResult(this.Context.ErrorItems == null || this.Context.ErrorItems.Count == 0);
    }
}
