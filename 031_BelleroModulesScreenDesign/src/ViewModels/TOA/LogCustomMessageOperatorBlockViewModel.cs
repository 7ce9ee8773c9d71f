/*
 * Custom-message logging action block with no members of its own; all of its behaviour comes from
 * the action-block base.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class LogCustomMessageOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public LogCustomMessageOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
    }
}
