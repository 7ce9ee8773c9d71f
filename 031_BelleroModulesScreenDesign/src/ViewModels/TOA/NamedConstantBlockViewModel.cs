/*
 * Named-constant action block that shows the token's DisplayName as read-only text. Each read goes
 * back to the token.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class NamedConstantBlockViewModel : AbstractActionBlockViewModel
    {
        public NamedConstantBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public string DisplayName
        {
            get { return Model.DisplayName; }
        }

        private NamedConstantToken Model
        {
            get { return GetModel<NamedConstantToken>(); }
        }
    }
}
