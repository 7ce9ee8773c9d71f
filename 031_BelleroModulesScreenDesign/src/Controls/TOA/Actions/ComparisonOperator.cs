/*
 * A comparison block that takes its sizes and brushes from BinaryOperator and only adds its
 * connectors: one on the left edge, one at x 15, and a right operand connector at x 165.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

public sealed class ComparisonOperator : BinaryOperator
{
    public ComparisonOperator()
    {
        AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
        AddConnector(new Connector(ConnectAreaId.AfterConnector, false, new Point(15, 20)));
        AddConnector(new Connector(ConnectAreaId.RightParameter, false, new Point(165, 20)));

        Width = BaseWidth;
        Height = 40;
        LhsParameterWidth = DefaultParameterWidth;
        RhsParameterWidth = DefaultParameterWidth;
        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;
    }
}
