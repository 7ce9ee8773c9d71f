/*
 * A gold statement block with two child slots. The first is a parameter slot at x 128 that takes
 * blocks passing OnlyVariableVariableValidator, and the second sits on the right edge, reached
 * through GotoMenu. ConnectChild tries the parameter slot first, and GetIndexOfChildPlaceHolder
 * maps each area to the child index that UpdateLayout reads back. UpdateLayout sizes the block
 * around child 0 and then matches heights with child 1, and UpdateConnectorArea moves the edge
 * connectors to the new size.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

public sealed class ArrayOperator : AbstractBlock
{
    /// <summary>
    /// Starts at defaultLhs (50); UpdateLayout sets it to the parameter child's width, truncated to
    /// a whole number.
    /// </summary>
    public static readonly DependencyProperty LhsParameterWidthProperty =
        DependencyProperty.Register("LhsParameterWidth", typeof(double), typeof(ArrayOperator), new PropertyMetadata(defaultLhs));

    /// <summary>
    /// X offset of the parameter connector; UpdateLayout places the parameter child at this same
    /// offset from Left so the two line up.
    /// </summary>
    private const double connectPoint = 128;
    private const double defaultLhs = 50;

    private static readonly Brush backgroundBrush;
    private static readonly int baseWidth = 350;
    private static readonly Brush foregroundBrush;

    static ArrayOperator()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ArrayOperator), new FrameworkPropertyMetadata(typeof(ArrayOperator)));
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

    public ArrayOperator()
    {
        AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
        AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
        AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20), BlockValidator.OnlyVariableVariableValidator));
        // The GotoMenu connector starts at the right edge (baseWidth); UpdateConnectorArea keeps
        // it at the current Width after resizing.
        AddConnector(new Connector(ConnectAreaId.GotoMenu, false, new Point(baseWidth, 20)));

        Width = baseWidth;
        Height = 40;
        Fill = BackgroundBrush;
        Foreground = ForegroundBrush;
    }

    public double LhsParameterWidth
    {
        get { return (double)GetValue(LhsParameterWidthProperty); }
        set { SetValue(LhsParameterWidthProperty, value); }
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

    internal override void ConnectChild(AbstractBlock target)
    {
        var sourceConnector = GetSourceConnector(target);

        if (target != null && sourceConnector != null)
        {
            var connector = FindConnector(ConnectAreaId.Parameter);
            // When the parameter slot refuses the target (AssignConnectedBlocks returns false),
            // the right-hand slot is tried instead.
            if (connector != null && !AssignConnectedBlocks(sourceConnector, target, connector))
            {
                connector = FindConnector(ConnectAreaId.GotoMenu);
                if(connector!= null)
                {
                    _ = AssignConnectedBlocks(sourceConnector, target, connector);
                }
            }
        }
    }

    /// <summary>
    /// GotoMenu is child 1; every other area, Top and Bottom included, maps to child 0, the
    /// parameter slot.
    /// </summary>
    internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
    {
        var result = -1;
        if (areaId == ConnectAreaId.GotoMenu)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    internal override void UpdateConnectorArea()
    {
        var bottomConnector = FindConnector(ConnectAreaId.Bottom);
        bottomConnector.UpdatePosition(new Point(20, Height));

        var rightConnector = FindConnector(ConnectAreaId.GotoMenu);
        rightConnector.UpdatePosition(new Point(Width, 20));
    }

    internal override void UpdateLayout(BlockNode node)
    {
        base.UpdateLayout(node);
        // Indices 0 and 1 are both read below, so with fewer entries the block keeps its current
        // size.
        if (node.Children.Count < 2)
        {
            return;
        }
        var node0 = node.Children[0].ToBlockNode();
        var node1 = node.Children[1].ToBlockNode();

        // Size is reset before measuring so an emptied parameter slot returns the block to 350 by
        // 40.
        Width = baseWidth;
        Height = 40;
        LhsParameterWidth = defaultLhs;

        if (node0.Block != null)
        {
            // 300 plus the child's width: a 50 wide child gives 350, the base width, and a 120
            // wide child gives 420.
            Width = (300) + node0.Block.CalcWidth(node0);
            Height = 10 + node0.Block.CalcHeight(node0);
            node0.Block.Left = Left + connectPoint;
            node0.Block.Top = Top + 5;

            LhsParameterWidth = (int)node0.Block.CalcWidth(node0);
        }

        if (node1.Block != null)
        {
            node1.Block.Left = Left + Width;
            node1.Block.Top = Top;

            // Heights are matched: a 40 high block beside a 60 high right child grows to 60, while
            // a shorter right child is stretched to this block's height.
            if (Height > node1.Block.CalcHeight(node1))
            {
                node1.Block.Height = Height;
            }
            else
            {
                Height = node1.Block.CalcHeight(node1);
            }
        }
    }
}
