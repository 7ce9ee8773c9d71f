/*
 * Exposes only the toggle operator token's CanvasWidth to the view, on top of the base action
 * block. The width is read and written on the token fetched through GetModel.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ToggleOperatorBlockViewModel : AbstractActionBlockViewModel
	{
		public ToggleOperatorBlockViewModel(AbstractToken token) : base(token)
		{
			// Empty
		}

		public int CanvasWidth
		{
			get
			{
				return this.Model.CanvasWidth;
			}

			set
			{
				this.Model.CanvasWidth = value;
			}
		}

		private ToggleOperatorToken Model
		{
			get { return GetModel<ToggleOperatorToken>(); }
		}
	}
}
