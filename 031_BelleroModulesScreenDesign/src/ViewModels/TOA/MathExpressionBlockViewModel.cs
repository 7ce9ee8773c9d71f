/*
 * Math-expression action block that shows the token's ExpressionType as read-only text. Each read
 * goes back to the token.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class MathExpressionBlockViewModel : AbstractActionBlockViewModel
    {
        public MathExpressionBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public string ExpressionType
        {
            get { return Model.ExpressionType; }
        }

        private MathExpressionToken Model
        {
            get { return GetModel<MathExpressionToken>(); }
        }
    }
}
