/*
 * Adapts a screen-status trigger token for the view. Conditions lists every PanelConditionTypes
 * value, and SelectedCondition reads and writes the token's condition through the private Model
 * property.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScreenStatusTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ScreenStatusTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public IEnumerable Conditions
		{
			get { return Enum.GetValues(typeof (PanelConditionTypes)); }
		}

		public PanelConditionTypes SelectedCondition
		{
			get { return Model.SelectedCondition; }
			set { Model.SelectedCondition = value; }
		}

		private ScreenStatusTriggerToken Model
		{
			get { return GetModel<ScreenStatusTriggerToken>(); }
		}
	}
}
