/*
 * Defines a binary logical-condition block that takes its base width, default parameter width,
 * brushes and layout from BinaryOperator. Its left Parameter connector plugs into a host, and its
 * right-side connectors accept blocks passing BlockValidator.ConditionOrVariable.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 論理条件オペレータ
    /// </summary>
    public sealed class LogicalConditionOperator : BinaryOperator
    {
        public LogicalConditionOperator()
        {
            // 左辺側
            this.AddConnector(new Connector(ConnectAreaId.Parameter, true, new System.Windows.Point(0, 20)));

            // 右辺側
            this.AddConnector(new Connector(ConnectAreaId.AfterConnector, false, new System.Windows.Point(15, 20), BlockValidator.ConditionOrVariable));
            // Left operand slot at x=15 and right operand slot at x=165.
            this.AddConnector(new Connector(ConnectAreaId.RightParameter, false, new System.Windows.Point(165, 20), BlockValidator.ConditionOrVariable));

            // Both operand widths start at the default, so the block begins at its base size.
            this.Width = BaseWidth;
            this.Height = 40;
            this.LhsParameterWidth = DefaultParameterWidth;
            this.RhsParameterWidth = DefaultParameterWidth;
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }
    }
}
