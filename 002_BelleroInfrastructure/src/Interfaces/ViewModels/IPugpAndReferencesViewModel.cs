using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.Infrastructure.Interfaces.ViewModels
{
    /// <summary>
    /// The view model of the cross-reference popup: it receives the cross-reference notification
    /// and ends the interaction when the user is done.
    /// </summary>
    public interface IPugpAndReferencesViewModel : IInteractionRequestAware
    {
    }
}
