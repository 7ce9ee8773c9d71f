/*
 * Shows the final duplicate wizard page with a summary text. Each time the page becomes active it
 * asks the duplicate context for the summary again and publishes it through the bindable Summary
 * property.
 */
using System.Threading.Tasks;

using Bellero.Core.Duplicate;
using Bellero.Core.Localization;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DuplicateSummaryViewModel : LastPageViewModel
    {
        #region Fields

        private string _summary;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Null when the assigned context is not a VariableDuplicateContext.
        /// </summary>
        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;

        public string Summary
        {
            get => _summary;
            // SetProperty raises the change so the bound view picks up each new summary.
            set => SetProperty(ref _summary, value);
        }

        public string SummaryFooter => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "WIZARD_SUMMARY_INFORMATION");

        #endregion Properties

        #region ScreenDesignDuplicatePageViewModel

        public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_SUMMARY");

        #endregion ScreenDesignDuplicatePageViewModel

        #region Constructors

        public DuplicateSummaryViewModel()
        {
            IconName = "action_doc_term_of_use";
        }

        #endregion Constructors

        #region Methods

        #region ScreenDesignDuplicatePageViewModel

        public override async Task OnActiveAsync()
        {
            // The summary is fetched again on every activation, so it reflects any settings
            // changed on earlier pages.
            await InitSummary().ConfigureAwait(true);
        }

        #endregion ScreenDesignDuplicatePageViewModel

        private async Task InitSummary()
        {
            var summary = await Context.GetSummaryAsync().ConfigureAwait(true);
            Summary = summary;
        }

        #endregion Methods
    }
}
