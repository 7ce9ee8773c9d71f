/*
 * Lays out a string-assignment action block. The token's CanvasWidth sets both the block width and
 * the operator's position. The operator choices come from StringAssignmentOperatorToken's shared
 * list, and the chosen one is stored on the token.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public sealed class StringAssignmentOperatorBlockViewModel : AbstractActionBlockViewModel
	{
		public StringAssignmentOperatorBlockViewModel(AbstractToken token) : base(token)
		{
			// Empty
		}

		public int BlockWidth
		{
			// Derived, not stored, and this class raises no change notice when CanvasWidth
			// changes. A width of 200 gives a block 300 wide.
			get { return CanvasWidth + 100; }
		}

		public int CanvasWidth
		{
			get { return this.Model.CanvasWidth; }
			set { this.Model.CanvasWidth = value; }
		}

		public IEnumerable<OperatorNames> Operators
		{
			get { return StringAssignmentOperatorToken.Operators; }
		}

		public int OperatorX
		{
			// Places the operator 12 units right of the canvas edge, so a width of 200 puts it at
			// 212.
			get { return CanvasWidth + 12; }
		}

		public OperatorNames SelectedOperatorName
		{
			get
			{
				return this.Model.SelectedOperatorName;
			}

			set
			{
				this.Model.SelectedOperatorName = value;
			}
		}

		private StringAssignmentOperatorToken Model
		{
			get
			{
				return GetModel<StringAssignmentOperatorToken>();
			}
		}
	}
}
