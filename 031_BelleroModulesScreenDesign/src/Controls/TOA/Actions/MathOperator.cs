/*
 * Defines a binary arithmetic block built on BinaryOperator. It matches the logical-condition
 * block except that its operand connectors use BlockValidator.NoConditionValidator.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 演算オペレータ
    /// </summary>
    public sealed class MathOperator : BinaryOperator
    {
        public MathOperator()
        {
            // 左辺側
            this.AddConnector(new Connector(ConnectAreaId.Parameter, true, new System.Windows.Point(0, 20)));

            // 右辺側
            this.AddConnector(new Connector(ConnectAreaId.AfterConnector, false, new System.Windows.Point(15, 20), BlockValidator.NoConditionValidator));
            // Same positions as the logical-condition block (x=15 and x=165); only the validator
            // on both operand slots differs.
            this.AddConnector(new Connector(ConnectAreaId.RightParameter, false, new System.Windows.Point(165, 20), BlockValidator.NoConditionValidator));

            // Each operand width starts at the default, giving the base size.
            this.Width = BaseWidth;
            this.Height = 40;
            this.LhsParameterWidth = DefaultParameterWidth;
            this.RhsParameterWidth = DefaultParameterWidth;
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }
    }
}
