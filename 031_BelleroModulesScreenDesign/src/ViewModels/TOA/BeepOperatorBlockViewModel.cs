/*
 * Exposes, for binding, a beep operator token's available beep types and its selected beep type.
 * Both are read and written straight through to the token on each access, with nothing cached
 * here.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class BeepOperatorBlockViewModel:AbstractActionBlockViewModel
    {
        public BeepOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable<BeepOperationType> BeepTypes =>
            GetModel<BeepOperatorToken>().BeepTypes;

        public BeepOperationType SelectedBeepType
        {
            get => GetModel<BeepOperatorToken>().SelectedBeepType;

            set => GetModel<BeepOperatorToken>().SelectedBeepType = value;
    
        }
    }
}
