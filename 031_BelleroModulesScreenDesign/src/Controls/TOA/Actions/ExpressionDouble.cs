/*
 * An expression block with two operand slots: the left at x 85, reached through GotoMenu, and the
 * right through RhsParameter, both limited by NoConditionValidator. GetIndexOfChildPlaceHolder
 * maps GotoMenu to child 0 and any other area to child 1. UpdateLayout, CalcWidth and CalcHeight
 * all read the children at those indices. The right slot moves with the left operand's width, so
 * GetRhsParamPositionX is shared by UpdateLayout, which places the right child, and
 * UpdateConnectorArea, which moves the right connector.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

public sealed class ExpressionDouble : AbstractBlock
{
    public static readonly DependencyProperty ExpressionTypeProperty = DependencyProperty.Register("ExpressionType", typeof(string), typeof(ExpressionDouble), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty LeftParameterWidthProperty = DependencyProperty.Register("LeftParameterWidth", typeof(double), typeof(ExpressionDouble), new PropertyMetadata(DefaultParameterWidth));
    public static readonly DependencyProperty RightParameterWidthProperty = DependencyProperty.Register("RightParameterWidth", typeof(double), typeof(ExpressionDouble), new PropertyMetadata(DefaultParameterWidth));
    /// <summary>
    /// Base x offsets of the two operand connectors; the right one is shifted by
    /// GetRhsParamPositionX when the left operand is wider or narrower than 50.
    /// </summary>
    private const double LeftConnectPoint = 85;
    private const double RightConnectPoint = 145;
    private static readonly Brush backgroundBrush;
    private static readonly Brush foregroundBrush;
    private static readonly int LeftParamId = 0;
    private static readonly int RightParamId = 1;
    private static double BaseWidth = 210;
    private static double DefaultParameterWidth = 50;

    static ExpressionDouble()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpressionDouble), new FrameworkPropertyMetadata(typeof(ExpressionDouble)));
        backgroundBrush = new SolidColorBrush(Color.FromRgb(91, 128, 165));
        foregroundBrush = new SolidColorBrush(Colors.White);
        FreezeHelper.FreezeFreezable(backgroundBrush);
        FreezeHelper.FreezeFreezable(foregroundBrush);
    }

    public ExpressionDouble()
    {
        AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
        AddConnector(new Connector(ConnectAreaId.GotoMenu, false, new Point(LeftConnectPoint, 20), BlockValidator.NoConditionValidator));
        AddConnector(new Connector(ConnectAreaId.RhsParameter, false, new Point(RightConnectPoint, 20), BlockValidator.NoConditionValidator));

        Width = BaseWidth;
        Height = 40;
        LeftParameterWidth = DefaultParameterWidth;
        RightParameterWidth = DefaultParameterWidth;

        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;
    }

    public string ExpressionType
    {
        get { return (string)GetValue(ExpressionTypeProperty); }
        set { SetValue(ExpressionTypeProperty, value); }
    }

    public double LeftParameterWidth
    {
        get { return (double)GetValue(LeftParameterWidthProperty); }
        set { SetValue(LeftParameterWidthProperty, value); }
    }

    public double RightParameterWidth
    {
        get { return (double)GetValue(RightParameterWidthProperty); }
        set { SetValue(RightParameterWidthProperty, value); }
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
            // The left slot is tried first; only when AssignConnectedBlocks refuses it does the
            // target go to the right slot.
            if (connector != null && !AssignConnectedBlocks(sourceConnector, target, connector))
            {
                connector = FindConnector(ConnectAreaId.RhsParameter);
                if (connector != null)
                {
                    _ = AssignConnectedBlocks(sourceConnector, target, connector);
                }
            }
        }
    }

    /// <summary>
    /// Any area other than GotoMenu maps to the right operand, index 1.
    /// </summary>
    internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
    {
        var result = -1;
        if (areaId == ConnectAreaId.GotoMenu)
        {
            result = LeftParamId;
        }
        else
        {
            result = RightParamId;
        }

        return result;
    }

    internal override void UpdateConnectorArea()
    {
        // Finds this block's own node from RootNode to learn the left operand's width; no offset
        // is passed, so the x is relative to the block.
        var node = BlockNodeExtensions.FindNodeFromBlock(RootNode, this);
        var rhsPositionX = GetRhsParamPositionX(node);
        var rightConnector = FindConnector(ConnectAreaId.RhsParameter);
        rightConnector.UpdatePosition(new Point(rhsPositionX, 20));
    }

    internal override void UpdateLayout(BlockNode node)
    {
        base.UpdateLayout(node);

        // Both child indices are read below, so fewer than two entries leaves the size unchanged.
        if (node.Children.Count < 2)
        {
            return;
        }

        // Reset to the defaults first so an emptied slot returns to 50.
        LeftParameterWidth = DefaultParameterWidth;
        RightParameterWidth = DefaultParameterWidth;

        var node0 = node.Children[LeftParamId].ToBlockNode();
        if (node0.Block != null)
        {
            LeftParameterWidth = node0.Block.CalcWidth(node0);
            node0.Block.Top = Top + 4;
            node0.Block.Left = Left + LeftConnectPoint;
        }

        var node1 = node.Children[RightParamId].ToBlockNode();
        if (node1.Block != null)
        {

            RightParameterWidth = node1.Block.CalcWidth(node1);
            node1.Block.Top = Top + 5;

            // Passing Left as the offset gives a canvas x, keeping the right operand in line with
            // the RhsParameter connector that UpdateConnectorArea moves.
            node1.Block.Left = GetRhsParamPositionX(node, Left);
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
            BindingOperations.ClearBinding(this, LeftParameterWidthProperty);
            BindingOperations.ClearBinding(this, RightParameterWidthProperty);
            BindingOperations.ClearBinding(this, ExpressionTypeProperty);
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// A left operand replaces the current Height with its height plus 10, even when that is
    /// smaller; the right operand can only raise the result. With Height 60, a 30 high left and a
    /// 45 high right give 55; with both slots empty the current Height is kept.
    /// </summary>
    private double GetHeight(BlockNode node = null)
    {
        var result = Height;

        if (node != null)
        {
            var node0 = node.Children[LeftParamId].ToBlockNode();
            if (node0.Block != null)
            {
                result = node0.Block.CalcHeight(node0) + 10;
            }

            var node1 = node.Children[RightParamId].ToBlockNode();
            if (node1.Block != null)
            {
                var rightHeight = node1.Block.CalcHeight(node1) + 10;
                result = result < rightHeight ? rightHeight : result;
            }
        }

        return result;
    }

    /// <summary>
    /// 145 plus the offset, shifted by how far the left operand's width differs from the default
    /// 50: a 90 wide left operand gives 185, and an empty left slot keeps 145.
    /// </summary>
    private double GetRhsParamPositionX(BlockNode node, double offset = 0)
    {
        var result = RightConnectPoint + offset;

        if (node != null)
        {
            var node0 = node.Children[LeftParamId].ToBlockNode();
            result += node0.Block != null ? node0.Block.CalcWidth(node0) - DefaultParameterWidth : 0;
        }

        return result;
    }

    /// <summary>
    /// 110 (210 minus two defaults) plus both operand widths, using 50 for an empty slot: two empty
    /// slots give 210, and a 90 wide left with an empty right gives 250.
    /// </summary>
    private double GetWidth(BlockNode node)
    {
        var result = BaseWidth - (2 * DefaultParameterWidth);
        var oper0Width = DefaultParameterWidth;
        var oper1Width = DefaultParameterWidth;

        if (node != null)
        {
            var node0 = node.Children[LeftParamId].ToBlockNode();
            if (node0.Block != null)
            {
                oper0Width = node0.Block.CalcWidth(node0);
            }

            var node1 = node.Children[RightParamId].ToBlockNode();
            if (node1.Block != null)
            {
                oper1Width = node1.Block.CalcWidth(node1);
            }
        }

        result += oper0Width + oper1Width;

        return result;
    }
}
