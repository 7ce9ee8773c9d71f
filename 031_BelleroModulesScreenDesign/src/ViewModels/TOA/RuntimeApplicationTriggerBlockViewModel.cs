/*
 * Adapts a runtime-application trigger token for the view. Conditions offers every
 * RuntimeAppConditions value, and SelectedCondition passes reads and writes through the private
 * Model property to the token.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class RuntimeApplicationTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public RuntimeApplicationTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public IEnumerable Conditions
		{
			get
			{
				// Enum.GetValues returns the values sorted by their underlying numbers, so the
				// picker follows that order.
				return Enum.GetValues(typeof(RuntimeAppConditions));
			}
		}

		public RuntimeAppConditions SelectedCondition
		{
			get
			{
				return Model.SelectedCondition;
			}

			set
			{
				Model.SelectedCondition = value;
			}
		}

		private RuntimeApplicationTriggerToken Model
		{
			get
			{
				return this.GetModel<RuntimeApplicationTriggerToken>();
			}
		}
	}
}
