namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;

	/// <summary>
	/// IF-ELSE 演算子を表すクラスです。
	/// </summary>
	public sealed class IfElse : AbstractLogicalBlock
	{
		/// <summary>
		/// <see cref="IfElse"/> 型のスタティック コンストラクタです。
		/// </summary>
		static IfElse()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IfElse), new FrameworkPropertyMetadata(typeof(IfElse)));
		}

		/// <summary>
		/// <see cref="IfElse"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public IfElse()
		{
		}

		/// <summary>
		/// Lays out only when all four child slots exist; index 3 is read below as the else branch.
		/// </summary>
		internal override void UpdateLayout(BlockNode node)
		{
			if (node.Children.Count < 4)
			{
				return;
			}

			base.UpdateLayout(node);
		}

		/// <summary>
		/// The else label takes 30 units, the else header 20 more, and the nested statements
		/// follow. The 50 added at the end covers those two offsets in the overall height.
		/// </summary>
		protected override void LayoutElseStatement(BlockNode node, BlockNode ifNode, ref double top, ref double left, ref double ifDoHeight)
		{
			this.UpdateElseLabelPosition(node, ifNode, ref ifDoHeight);

			top += 30d;
			// Child slot 3 holds the else branch header block.
			ifNode.Children[3].ToBlockNode().Block.Top = top;
			ifNode.Children[3].ToBlockNode().Block.Left = left;
			top += 20d;

			var childNode = ifNode.Children[3].ToBlockNode();
			var childBlock = ifNode.Children[3].ToBlockNode().Block;

			this.LayoutStatementsCore(childNode, childBlock, ref top, left, ref ifDoHeight);

			ifDoHeight += 50d;
		}

		/// <summary>
		/// Else ラベルの位置を計算します。
		/// </summary>
		/// <param name="node"> レイアウトするノード </param>
		/// <param name="ifNode"> If ノード </param>
		/// <param name="ifDoHeight"> If ブロックの高さ </param>
		private void UpdateElseLabelPosition(BlockNode node, BlockNode ifNode, ref double ifDoHeight)
		{
			// The first child's block, when it is an IfDo, is told to show its else label and is
			// given the height available for its statements.
			var ifDo = (node.Children[0].ToBlockNode()?.Block as IfDo);
			if (ifDo != null)
			{
				ifDo.ElseVisibility = Visibility.Visible;
				// The statement area height is the running height minus the header height and a 20
				// unit margin.
				ifDo.StatementsSize = ifDoHeight - node.Block.Height - 20;
			}
		}
	}
}
