/*
 * A ListView of script block panels that handles drops and moves blocks between panels. A drag
 * with exactly one format whose data is an IBlockDropData runs DropCommand. On left mouse-up, a
 * hit test finds the ScriptBlockPanel under the pointer. If a non-trigger, non-WhenDo block from
 * another panel is released there, its position is converted into the target panel's frame,
 * MoveCommand runs, and the target panel processes the drop. The targetPanel field is shared
 * between the hit-test callback and the mouse-up handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.CommonControls.Interfaces;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;
using Bellero.Modules.ScreenDesign.Controls.TOA.Triggers;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Utilities;
using static BRASANO.MiviTia.Helpers.DragDropExtensions;
using IfDo = Bellero.Modules.ScreenDesign.Controls.TOA.Actions.IfDo;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Panels
{
    public class ScriptScrollViewer : ListView
    {
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(ScriptScrollViewer),
                new PropertyMetadata(default(ICommand)));

        public static readonly DependencyProperty MoveCommandProperty =
            DependencyProperty.Register("MoveCommand", typeof(ICommand), typeof(ScriptScrollViewer),
                new PropertyMetadata(default(ICommand)));

        public ScriptScrollViewer()
        {
            Drop += OnDrop;
            PreviewMouseLeftButtonUp += ScriptScrollViewer_PreviewMouseLeftButtonUp;
            PreviewMouseDown += ScriptScrollViewer_PreviewMouseDown;
        }

        /// <summary>
        /// Any mouse-down first gives focus to the view model, so DataContext must implement
        /// IFocusableView.
        /// </summary>
        private void ScriptScrollViewer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((IFocusableView)DataContext).Focus();
        }

        public ICommand DropCommand
        {
            get { return (ICommand)GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }

        public ICommand MoveCommand
        {
            get { return (ICommand)GetValue(MoveCommandProperty); }
            set { SetValue(MoveCommandProperty, value); }
        }

        /// <summary>
        /// Written only by MyHitTestResult during a hit test, and reset to null before each test.
        /// </summary>
        private ScriptBlockPanel targetPanel;

        public HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            // Keeps the first ScriptBlockPanel the hit test reports and stops there; other visuals
            // are passed over.
            if (result.VisualHit is ScriptBlockPanel)
            {
                targetPanel = result.VisualHit as ScriptBlockPanel;
                return HitTestResultBehavior.Stop;
            }
            else
            {
                return HitTestResultBehavior.Continue;
            }
        }

        /// <see cref="System.Windows.Controls.Primitives.Selector.OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs)" />
        [CoverageExclude]
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // When focus is elsewhere and the selection would become empty, a removed item is
            // selected again, so a selection is kept. With several removed items, the last one
            // wins.
            if (!IsKeyboardFocusWithin && e.AddedItems.Count == 0)
            {
                foreach (var r in e.RemovedItems)
                {
                    SelectedItem = r;
                }
            }
            ScrollIntoView(SelectedItem);
        }

        private static double GetLeft(AbstractBlock targetBlock)
        {
            // An IfDo frame sits to the left of its logical block, so its right edge is where that
            // block starts.
            if (targetBlock is IfDo)
            {
                return targetBlock.Left + targetBlock.Width;
            }
            return targetBlock.Left;
        }

        [CoverageExclude]
        private void OnDrop(object sender, DragEventArgs e)
        {
            // A drag that carries more than one data format is ignored.
            var formats = e.Data?.GetFormats();
            if (formats == null || formats.Length != 1)
            {
                return;
            }

            var drop = e.Data.GetDragDropData(formats[0]) as IBlockDropData;
            if (drop == null)
            {
                return;
            }

            // Focus is taken before DropCommand runs.
            Focus();
            DropCommand.Execute(drop);
        }

        [CoverageExclude]
        private void ScriptScrollViewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The position is relative to the element that raised the event.
            var mouseUpPosition = e.GetPosition(((UIElement)sender));

            targetPanel = null;
            VisualTreeHelper.HitTest(this, null, MyHitTestResult, new PointHitTestParameters(mouseUpPosition));
            if (targetPanel == null)
            {
                return;
            }

            var originalSource = e.OriginalSource as AbstractBlock;
            var sourcePanel = originalSource?.Parent as ScriptBlockPanel;
            if ((originalSource != null && sourcePanel != null) && (targetPanel != sourcePanel) &&
               !(originalSource is AbstractTriggerBlock) && !(originalSource is WhenDo))
            {
                var sourceOrgPos = sourcePanel.TranslatePoint(new Point(), this);
                var targetOrgPos = targetPanel.TranslatePoint(new Point(), this);
                // Top is moved from the source panel's frame into the target's by the vertical gap
                // between the panel origins. For example, panels at y 0 and y 300 and a Top of 350
                // give 50. X is not changed.
                var posY = originalSource.Top - (targetOrgPos.Y - sourceOrgPos.Y);
                var posX = GetLeft(originalSource);
                var point = new Point(posX, posY);

                // The view model moves the block first, and then the target panel handles the drop
                // point. Marking the event handled stops further mouse-up handling.
                MoveCommand.Execute(new BlockMoveParameter(sourcePanel.DataContext, targetPanel.DataContext, point));
                targetPanel.DroppedProcess(point);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Carries the two panels' DataContexts, not the panels themselves, together with the drop
        /// point.
        /// </summary>
        private class BlockMoveParameter : IBlockMoveParameter
        {
            public BlockMoveParameter(object source, object target, Point point)
            {
                SourcePanel = source;
                TargetPanel = target;
                Point = point;
            }

            public Point Point { get; private set; }

            public object SourcePanel { get; private set; }

            public object TargetPanel { get; private set; }
        }
    }
}
