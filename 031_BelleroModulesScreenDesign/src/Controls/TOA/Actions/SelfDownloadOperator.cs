/*
 * Implements a download block with four parameter slots stacked on its right edge, stored as
 * children 0 to 3 of its tree node. ConnectChild puts a dropped block in the first slot that
 * accepts it, and GetIndexOfChildPlaceHolder maps a connector area back to that child index.
 * UpdateLayout positions the four child blocks and sizes the slots and the block from their
 * measured sizes. UpdateConnectorArea moves the lower slot connectors and the bottom connector to
 * match. Every size starts from a default (300 by 240 overall, 50 by 40 per slot, 30 per area)
 * plus whatever the children add beyond it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 自端下載操作塊
    /// </summary>
    public sealed class SelfDownloadOperator : AbstractBlock
    {
        // 参数
        public static readonly DependencyProperty AddressHeightProperty =
            DependencyProperty.Register("AddressHeight", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamHeight));
        public static readonly DependencyProperty AddressWidthProperty =
            DependencyProperty.Register("AddressWidth", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamWidth));

        public static readonly DependencyProperty DirectoryHeightProperty =
            DependencyProperty.Register("DirectoryHeight", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamHeight));
        public static readonly DependencyProperty DirectoryWidthProperty =
            DependencyProperty.Register("DirectoryWidth", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamWidth));

        public static readonly DependencyProperty PasswordHeightProperty =
            DependencyProperty.Register("PasswordHeight", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamHeight));
        public static readonly DependencyProperty PasswordWidthProperty =
            DependencyProperty.Register("PasswordWidth", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamWidth));

        public static readonly DependencyProperty UserNameHeightProperty =
            DependencyProperty.Register("UserNameHeight", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamHeight));
        public static readonly DependencyProperty UserNameWidthProperty =
            DependencyProperty.Register("UserNameWidth", typeof(double), typeof(SelfDownloadOperator), new PropertyMetadata(defaultParamWidth));

        /// <summary>
        /// These are const, so the dependency property registrations above can use
        /// defaultParamHeight and defaultParamWidth as defaults even though they are declared
        /// later; static readonly fields initialize in textual order and would still read 0 at that
        /// point.
        /// </summary>
        private const double addressPointY = 20;
        private const double connectPointX = 215;
        /// <summary>
        /// A child's height beyond this value is what pushes later slots down and makes the block
        /// taller.
        /// </summary>
        private const double defaultAreaHeight = 30;
        private const double defaultParamHeight = 40;
        private const double defaultParamWidth = 50;
        private const double directoryPointY = 60;
        private const double passwordPointY = 140;
        private const double userNamePointY = 100;

        /// <summary>
        /// Positions in the node's Children list for each parameter slot; UpdateLayout, GetHeight
        /// and GetWidth read children at these indexes, and GetIndexOfChildPlaceHolder returns
        /// them.
        /// </summary>
        private static readonly int AddressId = 0;
        private static readonly int DirectoryId = 1;
        private static readonly int UserNameId = 2;
        private static readonly int PasswordId = 3;
        /// <summary>
        /// Default overall size, restored at the start of every UpdateLayout pass before the
        /// measured size is computed.
        /// </summary>
        private static readonly int baseHeight = 240;
        private static readonly int baseWidth = 300;

        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static SelfDownloadOperator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelfDownloadOperator), new FrameworkPropertyMetadata(typeof(SelfDownloadOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public SelfDownloadOperator()
        {
            // 新增連接點
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(addressPointY, 0)));
            // addressPointY (20) is also the X of the top and bottom connectors; the bottom one
            // starts at Y 240, the base height, and UpdateConnectorArea later moves it to the
            // current Height.
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(addressPointY, baseHeight)));
            // The four parameter connectors sit at X 215 on Y 20, 60, 100 and 140, 40 apart, which
            // matches the default slot height of 40.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPointX, addressPointY)));
            AddConnector(new Connector(ConnectAreaId.Parameter2, false, new Point(connectPointX, directoryPointY)));
            AddConnector(new Connector(ConnectAreaId.Parameter3, false, new Point(connectPointX, userNamePointY)));
            AddConnector(new Connector(ConnectAreaId.Parameter4, false, new Point(connectPointX, passwordPointY)));

            // 預設大小
            Width = baseWidth;
            Height = baseHeight;

            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// [參數]面積高
        /// </summary>
        public double AddressHeight
        {
            get { return (double)GetValue(AddressHeightProperty); }
            set { SetValue(AddressHeightProperty, value); }
        }

        /// <summary>
        /// [參數]面積寬
        /// </summary>
        public double AddressWidth
        {
            get { return (double)GetValue(AddressWidthProperty); }
            set { SetValue(AddressWidthProperty, value); }
        }

        /// <summary>
        /// [參數]面積高
        /// </summary>
        public double DirectoryHeight
        {
            get { return (double)GetValue(DirectoryHeightProperty); }
            set { SetValue(DirectoryHeightProperty, value); }
        }

        /// <summary>
        /// [參數]面積寬
        /// </summary>
        public double DirectoryWidth
        {
            get { return (double)GetValue(DirectoryWidthProperty); }
            set { SetValue(DirectoryWidthProperty, value); }
        }

        /// <summary>
        /// [參數]面積高
        /// </summary>
        public double PasswordHeight
        {
            get { return (double)GetValue(PasswordHeightProperty); }
            set { SetValue(PasswordHeightProperty, value); }
        }

        /// <summary>
        /// [參數]面積寬
        /// </summary>
        public double PasswordWidth
        {
            get { return (double)GetValue(PasswordWidthProperty); }
            set { SetValue(PasswordWidthProperty, value); }
        }

        /// <summary>
        /// [參數]面積高
        /// </summary>
        public double UserNameHeight
        {
            get { return (double)GetValue(UserNameHeightProperty); }
            set { SetValue(UserNameHeightProperty, value); }
        }

        /// <summary>
        /// [參數]面積寬
        /// </summary>
        public double UserNameWidth
        {
            get { return (double)GetValue(UserNameWidthProperty); }
            set { SetValue(UserNameWidthProperty, value); }
        }

        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Tries Parameter, Parameter2, Parameter3 and Parameter4 in that order, moving on only
        /// when AssignConnectedBlocks returns false, so the target fills the first slot that
        /// accepts it. When FindConnector returns null at any step, the chain stops there without
        /// trying later slots, and the result for Parameter4 is not checked. A null target or a
        /// missing source connector leaves everything unchanged.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var source = GetSourceConnector(target);
            if (target != null && source != null)
            {
                var targetConnector = FindConnector(ConnectAreaId.Parameter);
                if (targetConnector != null && AssignConnectedBlocks(source, target, targetConnector) == false)
                {
                    targetConnector = FindConnector(ConnectAreaId.Parameter2);
                    if (targetConnector != null && AssignConnectedBlocks(source, target, targetConnector) == false)
                    {
                        targetConnector = FindConnector(ConnectAreaId.Parameter3);
                        if (targetConnector != null && AssignConnectedBlocks(source, target, targetConnector) == false)
                        {
                            targetConnector = FindConnector(ConnectAreaId.Parameter4);
                            if (targetConnector != null)
                            {
                                AssignConnectedBlocks(source, target, targetConnector);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameter, Parameter2 and Parameter3 map to child indexes 0, 1 and 2; every other area
        /// id falls through to index 3.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            var result = 0;
            if (areaId == ConnectAreaId.Parameter)
            {
                result = AddressId;
            }
            else if (areaId == ConnectAreaId.Parameter2)
            {
                result = DirectoryId;
            }
            else if (areaId == ConnectAreaId.Parameter3)
            {
                result = UserNameId;
            }
            else
            {
                result = PasswordId;
            }
            return result;
        }

        /// <summary>
        /// Each lower slot connector starts at its default Y and is pushed down by the extra height
        /// of every slot above it. For example, an address child 50 high moves the Parameter2
        /// connector from 60 to 60 + (50 - 30) = 80, and it moves Parameter3 and Parameter4 by that
        /// 20 plus any extra from the slots below the address. The Parameter connector keeps Y 20
        /// because no slot sits above it.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            var nodeDirectory = GetVerticalConnectorPosition(RootNode.FindNodeFromBlock(this), directoryPointY, 0, AddressId);

            var nodeUserName = GetVerticalConnectorPosition(RootNode.FindNodeFromBlock(this), userNamePointY, 0, AddressId, DirectoryId);

            var nodePassword = GetVerticalConnectorPosition(RootNode.FindNodeFromBlock(this), passwordPointY, 0, AddressId, DirectoryId, UserNameId);

            var connectors = FindConnector(ConnectAreaId.Parameter2);
            var sourceConnector3 = FindConnector(ConnectAreaId.Parameter3);
            var sourceConnector4 = FindConnector(ConnectAreaId.Parameter4);
            if (connectors != null)
            {
                connectors.UpdatePosition(new Point(connectPointX, nodeDirectory));
            }
            if (sourceConnector3 != null)
            {
                sourceConnector3.UpdatePosition(new Point(connectPointX, nodeUserName));
            }
            if (sourceConnector4 != null)
            {
                sourceConnector4.UpdatePosition(new Point(connectPointX, nodePassword));
            }
            // The bottom connector is placed at the current Height, so it follows whatever size
            // the last UpdateLayout produced.
            var bottom = FindConnector(ConnectAreaId.Bottom);
            if (bottom != null)
            {
                bottom.UpdatePosition(new Point(addressPointY, Height));
            }
        }

        /// <summary>
        /// Does nothing until the node has at least four children, because it indexes Children 0 to
        /// 3 directly. Each pass resets the block and every slot to defaults, so the block shrinks
        /// again when children get smaller. It then measures and places the children in slot order,
        /// since each slot's Top depends on the extra height of the slots above it.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            if (node.Children.Count < 4)
            {
                return;
            }
            // Height must be back at 240 before GetHeight runs, because GetHeight starts from
            // Height - 120; without this reset the height would grow on every pass.
            Width = baseWidth;
            Height = baseHeight;
            AddressWidth = defaultParamWidth;
            DirectoryWidth = defaultParamWidth;
            UserNameWidth = defaultParamWidth;
            PasswordWidth = defaultParamWidth;
            AddressHeight = defaultParamHeight;
            DirectoryHeight = defaultParamHeight;
            UserNameHeight = defaultParamHeight;
            PasswordHeight = defaultParamHeight;

            var childNodeAddress = node.Children[AddressId].ToBlockNode();
            if (childNodeAddress?.Block != null)
            {
                // Each child's left edge is 4 units left of the connector X of 215. The address
                // child sits 5 below the block top, which is its connector Y of 20 minus 15, the
                // same rule the later slots use.
                childNodeAddress.Block.Left = Left + connectPointX - 4;
                childNodeAddress.Block.Top = Top + 5;
                // Slot width is the child's measured width truncated to an int. Slot height is 40
                // plus whatever the child exceeds 30 by, and never less than 40: a child 70 high
                // gives 40 + 40 = 80, while one 20 high gives 40.
                AddressWidth = (int)childNodeAddress.Block.CalcWidth(childNodeAddress);
                var connectorHeight = childNodeAddress.Block.CalcHeight(childNodeAddress);
                var currentHeight = connectorHeight < defaultAreaHeight ? 0 : connectorHeight - defaultAreaHeight;
                AddressHeight = defaultParamHeight + currentHeight;
            }

            var childNodeDirectory = node.Children[DirectoryId].ToBlockNode();
            // The address slot's height above 40 is carried into the Top of every later slot; it
            // is 0 when there is no address child, because the slot kept its default.
            var deltaHeightAddress = AddressHeight - defaultParamHeight;
            if (childNodeDirectory?.Block != null)
            {
                childNodeDirectory.Block.Left = Left + connectPointX - 4;
                // With an address slot of 80, the directory child lands at 60 + 40 + Top - 15 =
                // Top + 85.
                childNodeDirectory.Block.Top = directoryPointY + deltaHeightAddress + Top - 15;
                DirectoryWidth = (int)childNodeDirectory.Block.CalcWidth(childNodeDirectory);
                var nodeHeight = childNodeDirectory.Block.CalcHeight(childNodeDirectory);
                var heightOffset = nodeHeight < defaultAreaHeight ? 0 : nodeHeight - defaultAreaHeight;
                DirectoryHeight = defaultParamHeight + heightOffset;
            }

            var childNodeUserName = node.Children[UserNameId].ToBlockNode();
            var deltaHeightDirectory = DirectoryHeight - defaultParamHeight;
            if (childNodeUserName?.Block != null)
            {
                childNodeUserName.Block.Left = Left + connectPointX - 4;
                // Same rule with the address and directory extras added together, so each slot
                // shifts by the total growth of all slots above it.
                childNodeUserName.Block.Top = userNamePointY + deltaHeightAddress + deltaHeightDirectory + Top - 15;
                UserNameWidth = (int)childNodeUserName.Block.CalcWidth(childNodeUserName);
                var nodeHeight = childNodeUserName.Block.CalcHeight(childNodeUserName);
                var heightOffset = nodeHeight < defaultAreaHeight ? 0 : nodeHeight - defaultAreaHeight;
                UserNameHeight = defaultParamHeight + heightOffset;
            }

            var childNodePassword = node.Children[PasswordId].ToBlockNode();
            var deltaHeightUserName = UserNameHeight - defaultParamHeight;
            if (childNodePassword?.Block != null)
            {
                childNodePassword.Block.Left = Left + connectPointX - 4;
                childNodePassword.Block.Top = passwordPointY + deltaHeightAddress + deltaHeightDirectory + deltaHeightUserName + Top - 15;
                PasswordWidth = (int)childNodePassword.Block.CalcWidth(childNodePassword);
                var nodeHeight = childNodePassword.Block.CalcHeight(childNodePassword);
                var heightOffset = nodeHeight < defaultAreaHeight ? 0 : nodeHeight - defaultAreaHeight;
                PasswordHeight = defaultParamHeight + heightOffset;
            }

            // The block is sized only after every child has been measured, and the base layout
            // runs last so it sees the final Width and Height.
            Width = GetWidth(node);
            Height = GetHeight(node);
            base.UpdateLayout(node);
        }

        /// <summary>
        /// 取得區塊高
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private double GetHeight(BlockNode node = null)
        {
            // 原區塊高
            var defaultHeight = Height - 120;

            // Result is Height - 120 plus each child's measured height, with 30 for an empty slot.
            // Right after UpdateLayout resets Height to 240, four empty slots give 120 + 4 × 30 =
            // 240, and an address child 70 high gives 120 + 70 + 30 + 30 + 30 = 280. A null node
            // returns the current Height unchanged.
            var addressHeight = defaultAreaHeight;
            var directoryHeight = defaultAreaHeight;
            var userNameHeight = defaultAreaHeight;
            var passwordHeight = defaultAreaHeight;
            // Children are indexed 0 to 3 without a count check, so the node must have at least
            // four children, which UpdateLayout checks before calling.
            if (node != null)
            {
                var childNodeAddress = node.Children[AddressId].ToBlockNode();
                if (childNodeAddress?.Block != null)
                {
                    addressHeight = childNodeAddress.Block.CalcHeight(childNodeAddress);
                }

                var childNodeDirectory = node.Children[DirectoryId].ToBlockNode();
                if (childNodeDirectory?.Block != null)
                {
                    directoryHeight = childNodeDirectory.Block.CalcHeight(childNodeDirectory);
                }

                var childNodeUserName = node.Children[UserNameId].ToBlockNode();
                if (childNodeUserName?.Block != null)
                {
                    userNameHeight = childNodeUserName.Block.CalcHeight(childNodeUserName);
                }

                var childNodePassword = node.Children[PasswordId].ToBlockNode();
                if (childNodePassword?.Block != null)
                {
                    passwordHeight = childNodePassword.Block.CalcHeight(childNodePassword);
                }
            }
            return defaultHeight + addressHeight + directoryHeight + userNameHeight + passwordHeight;
        }

        /// <summary>
        /// Adds, for each listed child index, that child's measured height minus 30 to defaultPoint
        /// + offset. An index past the child count, a child without a block, or a null node adds
        /// nothing, so with no children the default point comes back unchanged.
        /// </summary>
        private double GetVerticalConnectorPosition(BlockNode node, double defaultPoint, double offset, params int[] ids)
        {
            var verticalPoint = defaultPoint + offset;
            foreach (int id in ids)
            {
                if (node != null && node.Children.Count > id)
                {
                    var childNode = node.Children[id].ToBlockNode();
                    verticalPoint += (childNode?.Block != null) ? childNode.Block.CalcHeight(childNode) - defaultAreaHeight : 0;
                }
            }
            return verticalPoint;
        }

        /// <summary>
        /// Width is 250 plus the widest slot, and an empty slot counts as 50. Slot widths 50, 120,
        /// 50 and 80 give 250 + 120 = 370. All empty slots, a null node or fewer than four children
        /// give 300, the base width.
        /// </summary>
        private double GetWidth(BlockNode node)
        {
            var defaultWidth = baseWidth - defaultParamWidth;

            var addressWidth = defaultParamWidth;
            var directoryWidth = defaultParamWidth;
            var userNameWidth = defaultParamWidth;
            var passwordWidth = defaultParamWidth;
            if (node != null && node.Children.Count > 3)
            {
                var childNodeAddress = node.Children[AddressId].ToBlockNode();
                if (childNodeAddress?.Block != null)
                {
                    addressWidth = childNodeAddress.Block.CalcWidth(childNodeAddress);
                }
                var childNodeDirectory = node.Children[DirectoryId].ToBlockNode();
                if (childNodeDirectory?.Block != null)
                {
                    directoryWidth = childNodeDirectory.Block.CalcWidth(childNodeDirectory);
                }
                var childNodeUserName = node.Children[UserNameId].ToBlockNode();
                if (childNodeUserName?.Block != null)
                {
                    userNameWidth = childNodeUserName.Block.CalcWidth(childNodeUserName);
                }
                var childNodePassword = node.Children[PasswordId].ToBlockNode();
                if (childNodePassword?.Block != null)
                {
                    passwordWidth = childNodePassword.Block.CalcWidth(childNodePassword);
                }
            }
            double[] paramWidth = { addressWidth, directoryWidth, userNameWidth, passwordWidth };
            return defaultWidth + paramWidth.Max();
        }
    }
}
