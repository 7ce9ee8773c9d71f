/*
 * A gold statement block with one parameter slot at x 75 that takes blocks passing
 * OnlyObjectVariableValidator. ConnectChild only attaches to that slot, and
 * GetIndexOfChildPlaceHolder maps it to child 0 and every other area to -1. UpdateLayout widens
 * and heightens the block around that child and records the child's width in CanvasWidth.
 * UpdateService stores the given target service.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

public sealed class CancelBlinkOperator : AbstractBlock
{
    public static readonly DependencyProperty CanvasWidthProperty =
        DependencyProperty.Register("CanvasWidth", typeof(int), typeof(CancelBlinkOperator), new PropertyMetadata(null));
    public static readonly DependencyProperty LeftParameterPointProperty =
        DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(CancelBlinkOperator), new PropertyMetadata(null));

    /// <summary>
    /// X offset of the parameter connector; UpdateLayout places the child at the same offset from
    /// Left.
    /// </summary>
    private const double connectPoint = 75;
    private static readonly Brush backgroundBrush;
    private static readonly int baseWidth = 170;
    private static readonly Brush foregroundBrush;
    private ITargetService targetService;

    /// <summary>
    /// Brushes are static, shared by all instances, and each is handed to
    /// FreezeHelper.FreezeFreezable once.
    /// </summary>
    static CancelBlinkOperator()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CancelBlinkOperator), new FrameworkPropertyMetadata(typeof(CancelBlinkOperator)));
        backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
        foregroundBrush = new SolidColorBrush(Colors.White);
        FreezeHelper.FreezeFreezable(backgroundBrush);
        FreezeHelper.FreezeFreezable(foregroundBrush);
    }

    public CancelBlinkOperator()
    {
        AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
        AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
        AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20), BlockValidator.OnlyObjectVariableValidator));

        Width = baseWidth;
        Height = 40;
        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;
    }

    public int CanvasWidth
    {
        get { return (int)GetValue(BlinkOperator.CanvasWidthProperty); }
        set { SetValue(BlinkOperator.CanvasWidthProperty, value); }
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

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
    }

    public void UpdateService(ITargetService service)
    {
        targetService = service;
    }

    internal override void ConnectChild(AbstractBlock target)
    {
        var sourceConnector = GetSourceConnector(target);

        if (target != null && sourceConnector != null)
        {
            var connector = FindConnector(ConnectAreaId.Parameter);
            if (connector != null)
            {
                _ = AssignConnectedBlocks(sourceConnector, target, connector);
            }
        }
    }

    internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
    {
        var result = -1;
        if (areaId == ConnectAreaId.Parameter)
        {
            result = 0;
        }
        return result;
    }

    internal override void UpdateConnectorArea()
    {
        var bottomConnector = FindConnector(ConnectAreaId.Bottom);
        // Only the bottom connector is moved; it follows Height after UpdateLayout changes it.
        bottomConnector.UpdatePosition(new Point(20, Height));
    }

    internal override void UpdateLayout(BlockNode node)
    {
        base.UpdateLayout(node);
        // Child 0 is read below, so a node without children leaves the size unchanged.
        if (node.Children.Count == 0)
        {
            return;
        }
        var node0 = node.Children[0].ToBlockNode();

        // Reset to 170 by 40 with a slot width of 80, so an empty slot gives the default size.
        Width = baseWidth;
        Height = 40;
        CanvasWidth = 80;

        if (node0.Block != null)
        {
            // Base width plus the child's width minus the 80 just assigned: an 80 wide child keeps
            // 170, a 130 wide child gives 220.
            Width = (baseWidth) + node0.Block.CalcWidth(node0) - CanvasWidth;
            // Height is the child's height plus 10, with the child sitting 3 below Top.
            Height = 10 + node0.Block.CalcHeight(node0);
            node0.Block.Left = Left + connectPoint;
            node0.Block.Top = Top + 3;

            CanvasWidth = (int)node0.Block.CalcWidth(node0);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            BindingOperations.ClearBinding(this, LeftParameterPointProperty);
        }
        base.Dispose(disposing);
    }
}
