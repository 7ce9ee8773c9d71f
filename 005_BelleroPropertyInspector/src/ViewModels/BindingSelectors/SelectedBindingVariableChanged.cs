/*
 * Prism pub-sub event carrying a VariableItemBindingViewModel payload to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.Utilities;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    [CoverageExcludeAttribute]
    public class SelectedBindingVariableChanged : PubSubEvent<VariableItemBindingViewModel>
    {
    }
}
