/*
 * Exposes an export-operation-log action block to the designer: the available operation types and
 * the selected type are read from, and written straight to, the wrapped
 * ExportOperationLogOperatorToken, so this view model keeps no state of its own.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ExportOperationLogOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public ExportOperationLogOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable<ExportOperationLogOperationType> OperationTypes
        {
            get { return GetModel<ExportOperationLogOperatorToken>().OperationTypes; }
        }

        public ExportOperationLogOperationType SelectedOperationType
        {
            get { return GetModel<ExportOperationLogOperatorToken>().SelectedOperationType; }
            set { GetModel<ExportOperationLogOperatorToken>().SelectedOperationType = value; }
        }
    }
}
