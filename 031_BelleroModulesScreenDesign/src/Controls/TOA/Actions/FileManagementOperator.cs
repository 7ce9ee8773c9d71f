/*
 * Defines a container block with top and bottom sequence connectors and two child slots: Parameter
 * (slot 0) and Action (slot 1). Its default Fill, Width (300) and Height (220) come from
 * dependency property metadata overridden in the static constructor, so BackgroundBrush and
 * ForegroundBrush simply return the current Fill and Foreground. ConnectChild tries the Parameter
 * slot first and falls back to Action. UpdateLayout resizes the block around its children, and
 * CanvasWidth records the last child's width as an integer.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// データ操作（FDA）オペレータ
    /// </summary>
    public sealed class FileManagementOperator : AbstractBlock
    {
        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register("CanvasWidth", typeof(int), typeof(FileManagementOperator), new PropertyMetadata(null));

        static FileManagementOperator()
        {
            // FrameworkElement.DefaultStyleKeyPropertyの参照先
            // OverrideMetadataを呼び出さない場合は、参照先の要素のスタイルが適応されない
            // Themes/Generic.xaml
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FileManagementOperator), new FrameworkPropertyMetadata(typeof(FileManagementOperator)));

            // Fill
            var brush = new SolidColorBrush(Color.FromRgb(0xc1, 0x9f, 0x03));
            // Frozen so this single brush can serve as the default value for every instance.
            brush.Freeze();
            // Set as the metadata default rather than per instance, so a locally set Fill still
            // takes precedence.
            FillProperty.OverrideMetadata(typeof(FileManagementOperator), new FrameworkPropertyMetadata(brush));

            // Height
            FrameworkElement.HeightProperty.OverrideMetadata(typeof(FileManagementOperator), new FrameworkPropertyMetadata((double)220));

            // Width
            FrameworkElement.WidthProperty.OverrideMetadata(typeof(FileManagementOperator), new FrameworkPropertyMetadata((double)300));
        }

        public FileManagementOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            // Initial position only; UpdateConnectorArea later moves this connector to the current
            // Height.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 225)));
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(130, 85)));
            this.AddConnector(new Connector(ConnectAreaId.Action, false, new Point(130, 165)));
        }

        public int CanvasWidth
        {
            get { return (int)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        protected override Brush BackgroundBrush
        {
            get { return this.Fill; }
        }

        protected override Brush ForegroundBrush
        {
            get { return this.Foreground; }
        }

        /// <summary>
        /// AssignConnectedBlocks returns false when the Parameter connector cannot take the target,
        /// and only then is Action tried. If the Parameter connector is missing, the condition is
        /// false and nothing is attached.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = this.GetSourceConnector(target);
            if (target == null || sourceConnector == null)
            {
                return;
            }

            // Parameter
            var destinationConnector = this.FindConnector(ConnectAreaId.Parameter);
            if (destinationConnector != null && !this.AssignConnectedBlocks(sourceConnector, target, destinationConnector))
            {
                // Action
                destinationConnector = this.FindConnector(ConnectAreaId.Action);
                if (destinationConnector == null)
                {
                    return;
                }

                this.AssignConnectedBlocks(sourceConnector, target, destinationConnector);
            }
        }

        /// <summary>
        /// Action maps to slot 1, and every other area id, Parameter included, maps to slot 0.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            var index = -1;
            if (areaId == ConnectAreaId.Action)
            {
                index = 1;
            }
            else
            {
                // ConnectAreaId.Parameter
                index = 0;
            }

            return index;
        }

        /// <summary>
        /// Both connectors are added in the constructor, so they are looked up without null checks.
        /// Bottom follows the current Height, while Action returns to its fixed spot.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            this.FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, this.Height));
            this.FindConnector(ConnectAreaId.Action).UpdatePosition(new Point(130, 165));
        }

        /// <summary>
        /// Nothing happens unless both slots exist. Children are placed 120 units right of the
        /// block's left edge, at offsets 70 (slot 0) and 143 (slot 1) from its top. Example: a
        /// Parameter child 100 by 40 gives Width 320 and Height 220.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            if (node.Children.Count < 2)
            {
                return;
            }

            var fileComponentNode = node.Children[0].ToBlockNode();
            if (fileComponentNode.Block != null)
            {
                this.Width = 220 + fileComponentNode.Block.CalcWidth(fileComponentNode);
                this.Height = 180 + fileComponentNode.Block.CalcHeight(fileComponentNode);
                fileComponentNode.Block.Left = this.Left + 120;
                fileComponentNode.Block.Top = this.Top + 70;
                this.CanvasWidth = (int)fileComponentNode.Block.CalcWidth(fileComponentNode);
            }

            // Processed after slot 0, so when both slots hold blocks the action child's size and
            // width overwrite the values set from the parameter child.
            var actionNode = node.Children[1].ToBlockNode();
            if (actionNode.Block != null)
            {
                this.Width = 220 + actionNode.Block.CalcWidth(actionNode);
                this.Height = 180 + actionNode.Block.CalcHeight(actionNode);
                actionNode.Block.Left = this.Left + 120;
                actionNode.Block.Top = this.Top + 143;
                this.CanvasWidth = (int)actionNode.Block.CalcWidth(actionNode);
            }
        }
    }
}
