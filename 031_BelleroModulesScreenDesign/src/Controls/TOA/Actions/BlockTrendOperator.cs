/*
 * Provides a fixed-size block, 525 wide with Top and Bottom connectors, whose template holds a
 * multi-select channel list. OnItemSelectionChanged keeps an "All Channels" entry in step with the
 * others: choosing it selects the rest, removing it by hand clears the selection, and deselecting
 * any other entry removes it. The suppressRemove flag links these branches so that the handler's
 * own removal of "All Channels" skips the clear-all branch.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using Bellero.Utilities;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class BlockTrendOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
        private CheckComboBox comboBox;        
        /// <summary>
        /// True only while the handler itself is removing "All Channels".
        /// </summary>
        private bool suppressRemove;

        static BlockTrendOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BlockTrendOperator), new FrameworkPropertyMetadata(typeof(BlockTrendOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);

            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public BlockTrendOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(ConnectAreaWidth, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(ConnectAreaWidth, ConnectAreaHeight)));
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;

            Width = 525;
            Height = ConnectAreaHeight;
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;

        [CoverageExclude]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaches from the previous combo box first, so a reapplied template does not leave
            // the handler attached to two controls.
            if (comboBox is not null)
            {
                comboBox.ItemSelectionChanged -= OnItemSelectionChanged;
            }

            comboBox = GetTemplateChild("channelComboBox") as CheckComboBox;

            if (comboBox is not null)
            {
                comboBox.ItemSelectionChanged += OnItemSelectionChanged;
            }
        }

        [CoverageExclude]
        private void OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (e.Item.Equals("All Channels"))
            {
                if (e.IsSelected)
                {
                    // Only items that already have a generated container are considered;
                    // ContainerFromItem returns null for the rest, so they are not added.
                    foreach (var item in comboBox.Items)
                    {
                        var container = comboBox.ItemContainerGenerator.ContainerFromItem(item) as SelectorItem;
                        if (container != null && !container.IsSelected)
                        {
                            // If this Add raises the event again, it arrives as a selected entry
                            // other than "All Channels", for which the handler does nothing.
                            comboBox.SelectedItems.Add(item);
                        }
                    }
                }
                else if (!suppressRemove)
                {
                    // Deselect all when “All Channels” is manually removed
                    comboBox.SelectedItems.Clear();
                    return;
                }
            }
            else
            {
                // Remove “All Channels” when another item is deselected
                if (!e.IsSelected)
                {
                    // Set before the removal so that a deselection of "All Channels" handled
                    // meanwhile does not take the clear-all branch above.
                    suppressRemove = true;                    
                    comboBox.SelectedItems.Remove("All Channels");

                    // Wieder zurücksetzen
                    suppressRemove = false;
                }
            }
        }
    }
}
