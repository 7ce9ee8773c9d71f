/*
 * Search match for the combo box filter: an item matches only when it is a State whose Name
 * contains the search text, ignoring case.
 */
using Bellero.Infrastructure.Behaviors;
using Bellero.Modules.ScreenDesign.ViewModels;

namespace Bellero.Modules.ScreenDesign.Behaviors
{
    public class SearchComboBehavior : SearchableComboBoxBehavior
    {
        protected override bool CompareResult(dynamic item, string searchString)
        {
            return item is State state && state.Name.IndexOf(searchString, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
