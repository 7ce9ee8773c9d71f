/*
 * An action block for a screen-change operator that adds nothing to its base class. All of its
 * bindings come from AbstractActionBlockViewModel.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScreenChangeOperatorBlockViewModel : AbstractActionBlockViewModel
	{
		public ScreenChangeOperatorBlockViewModel(AbstractToken token) : base(token)
		{
			// Empty
		}
	}
}
