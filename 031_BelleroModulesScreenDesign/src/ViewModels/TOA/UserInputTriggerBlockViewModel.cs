/*
 * Adapts a user-input trigger token for the view. Conditions offers every UserInputTypes value.
 * SelectedCondition reads and writes the chosen input type on the token through the private Model
 * property, which fetches it via GetModel on each access.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class UserInputTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public UserInputTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public IEnumerable Conditions
		{
			get
			{
				return Enum.GetValues(typeof (UserInputTypes));
			}
		}

		public UserInputTypes SelectedCondition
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

		private UserInputTriggerToken Model
		{
			get
			{
				return this.GetModel<UserInputTriggerToken>();
			}
		}
	}
}
