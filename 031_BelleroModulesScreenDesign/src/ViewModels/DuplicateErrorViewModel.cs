/*
 * Shows the errors collected in the duplicate context as a wizard page. The page is skipped when
 * the context holds no error items. Advancing is refused while any item is a warning.
 */
using System.Linq;
using System.Threading.Tasks;

using Bellero.Core.Duplicate;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DuplicateErrorViewModel : IntermediateDuplicatePageViewModel
    {
        #region Properties

        /// <summary>
        /// Null when the assigned context is not a VariableDuplicateContext.
        /// </summary>
        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;

        #endregion Properties

        #region DuplicatePageViewModel

        public override string Title => Bellero.Core.Localization.LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_ERRORS_WARNING");

        #endregion DuplicatePageViewModel

        #region Constructors

        public DuplicateErrorViewModel()
        {
            IconName = "general_danger_wired";
        }

        #endregion Constructors

        #region Methods

        #region IntermediateDuplicatePageViewModel

        public override Task<bool> CanSkipAsync()
        {
            // A null collection and an empty one both let the wizard skip this page.
            return Task.FromResult(Context.ErrorItems == null || Context.ErrorItems.Count == 0);
        }

        /// <summary>
        /// Error items of any type other than Warning do not block advancing.
        /// </summary>
        public override Task<bool> MoveNextAsync()
        {
            //If has a warning don't allow to next
            return Task.FromResult(Context.ErrorItems == null || !Context.ErrorItems.Any(e => e.ErrorType == DuplicateErrorTypes.Warning));
        }

        #endregion IntermediateDuplicatePageViewModel
        #endregion Methods
    }
}
