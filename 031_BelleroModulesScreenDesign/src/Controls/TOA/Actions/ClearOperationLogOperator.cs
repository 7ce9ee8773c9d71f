/*
 * A statement block with no parameters, fixed at 130 by 40, that joins other blocks only through
 * its top and bottom connectors and is drawn gold with white text. Its brushes are built once in
 * the static constructor and frozen when possible, so every instance shares the same objects.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

public sealed class ClearOperationLogOperator : AbstractBlock
{
    private static readonly Brush backgroundBrush;
    private static readonly Brush foregroundBrush;

    static ClearOperationLogOperator()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ClearOperationLogOperator), new FrameworkPropertyMetadata(typeof(ClearOperationLogOperator)));
        // A frozen brush is read-only, so WPF can share it across instances and threads without
        // change tracking.
        var b = new SolidColorBrush(Color.FromRgb(193, 159, 3));
        if (b.CanFreeze)
        {
            b.Freeze();
        }

        backgroundBrush = b;

        var f = new SolidColorBrush(Colors.White);
        if (f.CanFreeze)
        {
            f.Freeze();
        }

        foregroundBrush = f;
    }

    public ClearOperationLogOperator()
    {
        AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
        AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));

        Width = 130;
        Height = 40;
        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;
    }

    protected override Brush BackgroundBrush
    {
        get
        {
            return backgroundBrush;
        }
    }

    protected override Brush ForegroundBrush
    {
        get
        {
            return foregroundBrush;
        }
    }
}
