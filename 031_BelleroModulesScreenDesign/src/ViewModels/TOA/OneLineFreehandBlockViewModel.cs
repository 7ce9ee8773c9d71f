/*
 * Single-line freehand statement block. Edited text goes to the OneLineFreehandToken, which
 * supplies the derived Lua text and the error state that drives IsValid.
 */
using System.Linq.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Action of one line freehand.
    /// </summary>
    public class OneLineFreehandBlockViewModel : AbstractActionBlockViewModel
    {

        public OneLineFreehandBlockViewModel(AbstractToken token) : base(token)
        {
            // The token is asked to update its statements before Statements is announced, so the
            // first binding read sees the updated text.
            Model.UpdateStatements();
            OnPropertyChanged(() => Statements);
        }

        public override bool IsValid => !Model.HasError;

        public string LuaStatements => Model.LuaStatements;

        public string Statements
        {
            get { return Model.Statements; }
            set
            {
                Model.Statements = value;
                // LuaStatements and IsValid both derive from the token's state, so both are
                // announced again after every assignment.
                OnPropertyChanged(() => LuaStatements);
                OnPropertyChanged(() => IsValid);
            }
        }

        private OneLineFreehandToken Model
        {
            get { return GetModel<OneLineFreehandToken>(); }
        }
    }
}
