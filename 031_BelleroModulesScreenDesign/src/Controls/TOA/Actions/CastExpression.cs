/*
 * An expression block that holds one operand child at x 129 through its GotoMenu connector, which
 * takes blocks passing NoConditionValidator. CalcWidth and CalcHeight go through GetWidth and
 * GetHeight, so a parent measuring this block sees its operand's size. UpdateLayout uses the same
 * helpers to resize itself after placing the operand. Every connect area maps to child index 0,
 * where the operand is read from.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

public sealed class CastExpression : AbstractBlock
{
    public static readonly DependencyProperty CastTypeProperty = DependencyProperty.Register("CastType", typeof(string), typeof(CastExpression), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty ParameterWidthProperty = DependencyProperty.Register("ParameterWidth", typeof(double), typeof(CastExpression), new PropertyMetadata(DefaultParameterWidth));
    /// <summary>
    /// X offset of the operand connector; UpdateLayout places the operand at the same offset from
    /// Left.
    /// </summary>
    private const double rightConnectPoint = 129;
    private static readonly Brush backgroundBrush;
    private static readonly int baseWidth = 190;
    private static readonly Brush foregroundBrush;
    private static readonly int ParamId = 0;
    private static double DefaultParameterWidth = 50;

    static CastExpression()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CastExpression), new FrameworkPropertyMetadata(typeof(CastExpression)));
        backgroundBrush = new SolidColorBrush(Color.FromRgb(91, 128, 165));
        foregroundBrush = new SolidColorBrush(Colors.White);
        FreezeHelper.FreezeFreezable(backgroundBrush);
        FreezeHelper.FreezeFreezable(foregroundBrush);
    }

    public CastExpression()
    {
        // ConnectChild never attaches children to this left-edge connector; they go only to
        // GotoMenu.
        AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
        AddConnector(new Connector(ConnectAreaId.GotoMenu, false, new Point(rightConnectPoint, 20), BlockValidator.NoConditionValidator));

        Width = baseWidth;
        Height = 40;
        ParameterWidth = DefaultParameterWidth;

        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;
    }

    public string CastType
    {
        get { return (string)GetValue(CastTypeProperty); }
        set { SetValue(CastTypeProperty, value); }
    }

    public double ParameterWidth
    {
        get { return (double)GetValue(ParameterWidthProperty); }
        set { SetValue(ParameterWidthProperty, value); }
    }

    protected override Brush BackgroundBrush
    {
        get { return backgroundBrush; }
    }

    protected override Brush ForegroundBrush
    {
        get { return foregroundBrush; }
    }

    internal override double CalcHeight(BlockNode node)
    {
        return GetHeight(node);
    }

    internal override double CalcWidth(BlockNode node)
    {
        return GetWidth(node);
    }

    internal override void ConnectChild(AbstractBlock target)
    {
        var sourceConnector = GetSourceConnector(target);

        if (target != null && sourceConnector != null)
        {
            var connector = FindConnector(ConnectAreaId.GotoMenu);
            if (connector != null)
            {
                _ = AssignConnectedBlocks(sourceConnector, target, connector);
            }
        }
    }

    /// <summary>
    /// Returns 0 for every area, so all children map to the single operand slot.
    /// </summary>
    internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
    {
        return ParamId;
    }

    internal override void UpdateLayout(BlockNode node)
    {
        base.UpdateLayout(node);

        // Child 0 is read below, so a node with no children keeps the current size.
        if (node.Children.Count == 0)
        {
            return;
        }

        // Reset to the default 50 first so an empty operand slot shows the default width.
        ParameterWidth = DefaultParameterWidth;

        var node0 = node.Children[ParamId].ToBlockNode();
        if (node0.Block != null)
        {
            ParameterWidth = node0.Block.CalcWidth(node0);
            node0.Block.Top = Top + 5;
            node0.Block.Left = Left + rightConnectPoint;
        }

        var height = GetHeight(node);
        var width = GetWidth(node);

        Width = width;
        Height = height;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            BindingOperations.ClearBinding(this, ParameterWidthProperty);
            BindingOperations.ClearBinding(this, CastTypeProperty);
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Starts from the current Height and only raises it: Height 40 with a 45 high operand gives
    /// 55, while a 20 high operand leaves 40. A non-null node is expected to have a child at index
    /// 0.
    /// </summary>
    private double GetHeight(BlockNode node = null)
    {
        var result = Height;

        if (node != null)
        {
            var paramNode = node.Children[ParamId].ToBlockNode();
            if (paramNode.Block != null)
            {
                var paramHeight = paramNode.Block.CalcHeight(paramNode) + 10;
                result = result < paramHeight ? paramHeight : result;
            }
        }

        return result;
    }

    /// <summary>
    /// 140 (190 minus the default 50) plus the operand width, or plus 50 when the slot is empty: an
    /// 80 wide operand gives 220 and an empty slot gives 190.
    /// </summary>
    private double GetWidth(BlockNode node)
    {
        var result = baseWidth - DefaultParameterWidth;
        var oper0Width = DefaultParameterWidth;

        if (node != null)
        {
            var node0 = node.Children[ParamId].ToBlockNode();
            if (node0.Block != null)
            {
                oper0Width = node0.Block.CalcWidth(node0);
            }
        }

        result += oper0Width;

        return result;
    }
}
