/*
 * Exposes a security operator token's available operation types and its selected operation type
 * for binding. Each access fetches the token again and reads or writes straight through, and no
 * change notification is raised here.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class SecurityOperatorBlockViewModel:AbstractActionBlockViewModel
    {
        public SecurityOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable<SecurityOperationType> OperationTypes =>
            GetModel<SecurityOperatorToken>().OperationTypes;

        public SecurityOperationType SelectedOperationType
        {
            get => GetModel<SecurityOperatorToken>().SelectedOperationType;

            set => GetModel<SecurityOperatorToken>().SelectedOperationType = value;

        }
    }
}
