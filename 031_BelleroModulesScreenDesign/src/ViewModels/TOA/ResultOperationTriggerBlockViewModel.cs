/*
 * Exposes a result-operation trigger token to the view. Results lists every OperationResults value
 * for a picker. SelectedResult reads and writes the choice directly on the token, which the
 * private Model property fetches through GetModel on every access.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ResultOperationTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ResultOperationTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public IEnumerable Results
		{
			get { return Enum.GetValues(typeof(OperationResults)); }
		}

		public OperationResults SelectedResult
		{
			get { return Model.SelectedResult; }
			set { Model.SelectedResult = value; }
		}

		private ResultOperationTriggerToken Model
		{
			get
			{
				return GetModel<ResultOperationTriggerToken>();
			}
		}
	}
}
