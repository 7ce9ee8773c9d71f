/*
 * Defines a block with one object-variable parameter slot and two color choices, each painted into
 * a named rectangle of its template. The parameter child is nested inside the block: UpdateLayout
 * sizes the block around the child and positions it at the slot's offset. Color1 and Color2 reach
 * the rectangles through GetFillBrush, which reads either a raw RGB value or an index into the
 * target service's selected color set. UpdateService therefore has to run before the template is
 * applied, or the color pickers get no sub-controls and the first fills come out black.
 */
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.Infrastructure.Controls.Colors;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using Bellero.Utilities;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class BlinkOperator : AbstractBlock
    {
        public static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register("CanvasWidth", typeof(int), typeof(BlinkOperator), new PropertyMetadata(default(PropertyChangedCallback)));
        /// <summary>
        /// The change callback repaints rect1 once the template has supplied it; before that the
        /// value is only stored, and OnApplyTemplate paints it later.
        /// </summary>
        public static readonly DependencyProperty Color1Property = DependencyProperty.Register("Color1", typeof(ColorElement), typeof(BlinkOperator), new PropertyMetadata(new ColorElement(), OnColor1Changed));
        public static readonly DependencyProperty Color2Property = DependencyProperty.Register("Color2", typeof(ColorElement), typeof(BlinkOperator), new PropertyMetadata(new ColorElement(), OnColor2Changed));
        public static readonly DependencyProperty LeftParameterPointProperty = DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(BlinkOperator), new PropertyMetadata(default(PropertyChangedCallback)));

        /// <summary>
        /// Horizontal offset shared by the parameter connector and the nested child block, so the
        /// child's left edge lands on the slot's connection point.
        /// </summary>
        private const double connectPoint = 70d;
        private static readonly Brush backgroundBrush;
        private static readonly int baseWidth = 600;
        private static readonly Brush foregroundBrush;
        private Bellero.CommonControls.ColorControls.ColorControl colorControl1;
        private Bellero.CommonControls.ColorControls.ColorControl colorControl2;
        private Rectangle rect1;
        private Rectangle rect2;
        /// <summary>
        /// Stays null until UpdateService is called; while null, GetFillBrush returns black and
        /// OnApplyTemplate leaves the color controls without sub-controls.
        /// </summary>
        private DomainLayer.Interface.Services.ITargetService targetService;

        static BlinkOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BlinkOperator), new FrameworkPropertyMetadata(typeof(BlinkOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);

            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public BlinkOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(ConnectAreaWidth, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(ConnectAreaWidth, ConnectAreaHeight)));
            // The parameter slot accepts only what BlockValidator.OnlyObjectVariableValidator
            // allows, and sits 70 in and 20 down.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20), BlockValidator.OnlyObjectVariableValidator));

            Width = baseWidth;
            Height = ConnectAreaHeight;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public int CanvasWidth
        {
            get => (int)GetValue(CanvasWidthProperty);
            set => SetValue(CanvasWidthProperty, value);
        }

        public ColorElement Color1
        {
            get => (ColorElement)GetValue(Color1Property);
            set => SetValue(Color1Property, value);
        }

        public ColorElement Color2
        {
            get => (ColorElement)GetValue(Color2Property);
            set => SetValue(Color2Property, value);
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;        

        /// <summary>
        /// Template parts are fetched by name, and any part the template lacks is skipped, so a
        /// template without color controls or rectangles still loads.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            colorControl1 = GetTemplateChild("colorControl1") as Bellero.CommonControls.ColorControls.ColorControl;
            if (colorControl1 != null && targetService != null)
            {
                colorControl1.InjectedColorControl = new ColorSetControl(targetService.ColorSetManager);
                colorControl1.StandardColorControl = new StandardColorControl(targetService.ScriptAccessor);
            }
            colorControl2 = GetTemplateChild("colorControl2") as Bellero.CommonControls.ColorControls.ColorControl;
            if (colorControl2 != null && targetService != null)
            {
                colorControl2.InjectedColorControl = new ColorSetControl(targetService.ColorSetManager);
                colorControl2.StandardColorControl = new StandardColorControl(targetService.ScriptAccessor);
            }
            rect1 = GetTemplateChild("rect1") as Rectangle;
            rect2 = GetTemplateChild("rect2") as Rectangle;
            // Paints from the current colors here because the change callbacks ignore changes made
            // before rect1 and rect2 exist.
            if (rect1 != null)
            {
                rect1.Fill = GetFillBrush(Color1, 0);
            }
            if (rect2 != null)
            {
                rect2.Fill = GetFillBrush(Color2, 0);
            }            
        }

        /// <summary>
        /// Only stores the service; color controls already built by OnApplyTemplate keep their
        /// sub-controls, though later color changes do use the new service.
        /// </summary>
        public void UpdateService(DomainLayer.Interface.Services.ITargetService service)
        {
            targetService = service;
        }

        /// <summary>
        /// Attaches a dropped block to the parameter slot; nothing happens when the target is null,
        /// GetSourceConnector finds no matching connector, or the Parameter connector is absent.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = GetSourceConnector(target);

            if (target != null && sourceConnector != null)
            {
                var parameterConnector = FindConnector(ConnectAreaId.Parameter);
                if (parameterConnector != null)
                {
                    AssignConnectedBlocks(sourceConnector, target, parameterConnector);
                }
            }
        }

        /// <summary>
        /// Only the parameter slot is a child placeholder, at index 0; every other area gets -1.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            int result = -1;
            if (areaId == ConnectAreaId.Parameter)
            {
                result = 0;
            }

            return result;
        }

        internal override void UpdateConnectorArea()
        {
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(ConnectAreaWidth, Height));
        }


        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            if (node.Children.Count == 0)
            {
                return;
            }

            // Size first falls back to the empty-slot defaults (600 wide, one connect area high,
            // canvas 80) and is replaced only when the first child entry holds a block.
            var current = node.Children[0].ToBlockNode();
            Width = BlinkOperator.baseWidth;
            Height = ConnectAreaHeight;
            CanvasWidth = 80;

            if (current.Block != null)
            {
                // Example: a child measuring 100 by 40 gives a block 620 wide and 50 high, the
                // child placed 70 right and 3 down from this block's corner, and CanvasWidth 100.
                Width = 520 + current.Block.CalcWidth(current);
                Height = 10 + current.Block.CalcHeight(current);

                current.Block.Left = Left + connectPoint;
                current.Block.Top = Top + 3;
                CanvasWidth = (int)current.Block.CalcWidth(current);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Please do not remove this line, otherwise may caused a memory leak
                BindingOperations.ClearBinding(this, LeftParameterPointProperty);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Ignores senders that are not a BlinkOperator and null new values, so setting Color1 to
        /// null keeps the previous fill.
        /// </summary>
        private static void OnColor1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as BlinkOperator;

            if (instance != null && e.NewValue != null)
            {
                if (instance.rect1 == null) return;
                instance.rect1.Fill = instance.GetFillBrush(instance.Color1, 0);
            }
        }

        private static void OnColor2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as BlinkOperator;

            if (instance != null && e.NewValue != null)
            {
                if (instance.rect2 == null) return;
                instance.rect2.Fill = instance.GetFillBrush(instance.Color2, 0);
            }
        }

        /// <summary>
        /// Turns a ColorElement into a brush whose opacity comes from transparency as a percentage;
        /// both callers here pass 0, giving full opacity.
        /// </summary>
        private SolidColorBrush GetFillBrush(ColorElement color, int transparency)
        {
            Func<int, int, SolidColorBrush> createBrush = (value, percent) =>
            {
                // The int is read as 0xRRGGBB: 0xFF8000 gives red 255, green 128, blue 0, and bits
                // above the low 24 are dropped.
                int red = (value >> 16) & 0xff;
                int green = (value >> 8) & 0xff;
                int blue = value & 0xff;
                // Percent 0 gives alpha 255, and 50 gives 127.5, which the byte cast truncates to
                // 127.
                double alpha = (100 - percent) / 100d * 255d;
                return new SolidColorBrush(new Color { R = (byte)red, G = (byte)green, B = (byte)blue, A = (byte)alpha });
            };

            if (targetService == null || color == null) return Brushes.Black;

            // With UseColorId set, ColorIndex is looked up in whichever color set is currently
            // selected, so the same element can render differently after that selection changes;
            // otherwise the raw Value is used.
            if (color.UseColorId == true)
            {
                var manager = targetService.ColorSetManager;
                int i = manager.GetColorSet(manager.SelectedColorSetId).GetColorValue(color.ColorIndex);
                return createBrush(i, transparency);
            }
            else
            {
                return createBrush(color.Value, transparency);
            }
        }
    }
}
