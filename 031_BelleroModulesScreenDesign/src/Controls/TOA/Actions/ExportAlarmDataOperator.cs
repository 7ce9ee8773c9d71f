/*
 * A statement block with no parameter slots, fixed at 500 by 40, that joins other blocks only
 * through its Top and Bottom connectors. Its gold and white brushes are built once for the type
 * and frozen when they can be, so all instances share them.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

public sealed class ExportAlarmDataOperator : AbstractBlock
{
    private static readonly Brush _backgroundBrush;
    private static readonly Brush _foregroundBrush;

    static ExportAlarmDataOperator()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ExportAlarmDataOperator), new FrameworkPropertyMetadata(typeof(ExportAlarmDataOperator)));
        var b = new SolidColorBrush(Color.FromRgb(193, 159, 3));
        if (b.CanFreeze)
        {
            b.Freeze();
        }

        _backgroundBrush = b;

        var f = new SolidColorBrush(Colors.White);
        if (f.CanFreeze)
        {
            f.Freeze();
        }

        _foregroundBrush = f;
    }

    public ExportAlarmDataOperator()
    {
        AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
        // The bottom connector sits at y 40, matching the fixed Height set below.
        AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));

        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;

        Width = 500;
        Height = 40;
    }

    protected override Brush BackgroundBrush
    {
        get
        {
            return _backgroundBrush;
        }
    }

    protected override Brush ForegroundBrush
    {
        get
        {
            return _foregroundBrush;
        }
    }
}
