/*
 * Binds a runtime-application operator token to the view. The list of runtime operation types and
 * the selected type are both read, and the selection written, directly on the token returned by
 * GetModel on each access. No state is kept in this class.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public sealed class RuntimeApplicationOperatorBlockViewModel : AbstractActionBlockViewModel
	{
		public RuntimeApplicationOperatorBlockViewModel(AbstractToken token) : base(token)
		{
			// Empty
		}

		/// <summary>
		/// The list comes from the token itself, not from an enum, so the view shows whatever the
		/// token supplies.
		/// </summary>
		public IEnumerable<RuntimeOperationType> RuntimeOperationTypes
		{
			get
			{
				return this.GetModel<RuntimeApplicationOperatorToken>().RuntimeOperationTypes;
			}
		}

		public RuntimeOperationType SelectedRuntimeOperationType
		{
			get
			{
				return this.GetModel<RuntimeApplicationOperatorToken>().SelectedRuntimeOperationType;
			}

			set
			{
				this.GetModel<RuntimeApplicationOperatorToken>().SelectedRuntimeOperationType = value;
			}
		}
	}
}
