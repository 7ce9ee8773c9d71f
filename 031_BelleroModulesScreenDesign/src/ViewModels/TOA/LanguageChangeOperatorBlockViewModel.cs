/*
 * Language-change action block that adds no members beyond the shared action-block behaviour for
 * its token.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class LanguageChangeOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public LanguageChangeOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
    }
}
