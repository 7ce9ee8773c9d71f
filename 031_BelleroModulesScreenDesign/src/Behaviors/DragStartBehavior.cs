/*
 * Starts a drag-and-drop from the attached element once the left button is pressed on it and the
 * pointer then moves past the system drag threshold. The press handler records where the press
 * happened. When a named child supplies drag content, it also records the grab point scaled to
 * that content's desired size. The move handler then runs the drag, optionally with a ghost
 * adorner. The window root's DragEnter, DragOver and DragLeave handlers add, move, scale and
 * remove that ghost while the drag lasts, and the grab point is also handed to the drop data.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Markup;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Screens;
using Bellero.Utilities;

namespace Bellero.Modules.ScreenDesign.Behaviors
{
    public class DragStartBehavior : Behavior<FrameworkElement>
    {
        private DragAdorner dragGhost;
        /// <summary>
        /// Grab point inside the ghost content, scaled to the content's desired size; it keeps its
        /// previous value when a press finds no ghost content.
        /// </summary>
        private Point dragStartPos;
        private bool isButtonDown;
        /// <summary>
        /// True only while the move handler runs, which includes the drag call it makes; it blocks
        /// nested starts and lets Root_DragOver move the ghost only then.
        /// </summary>
        private bool isDraging;
        private AdornerLayer layer;
        /// <summary>
        /// Press position relative to the attached element, compared with later moves to detect the
        /// drag threshold.
        /// </summary>
        private Point origin;

        public DragDropEffects AllowedEffects
        {
            get { return (DragDropEffects)GetValue(AllowedEffectsProperty); }
            set { SetValue(AllowedEffectsProperty, value); }
        }

        public object DragDropData
        {
            get { return GetValue(DragDropDataProperty); }
            set { SetValue(DragDropDataProperty, value); }
        }

        public string GhostObjectName
        {
            get { return (string)GetValue(GhostObjectNameProperty); }
            set { SetValue(GhostObjectNameProperty, value); }
        }

        public bool IsGhostImageEnabled
        {
            get { return (bool)GetValue(IsGhostImageEnabledProperty); }
            set { SetValue(IsGhostImageEnabledProperty, value); }
        }

        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += Associated_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += Associated_PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += Associated_PreviewMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= Associated_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= Associated_PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= Associated_PreviewMouseLeftButtonUp;
        }

        private void Associated_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            origin = e.GetPosition(AssociatedObject);
            isButtonDown = true;

            if (LogicalTreeHelpers.FindVisualChild(sender, GhostObjectName) is IDragDropContent ddContent)
            {
                var ddCanvas = ddContent.GetDrawingObject() as UIElement;
                if (ddCanvas is FrameworkElement fwe)
                {
                    var clickPoint = e.GetPosition(ddCanvas);
                    // Converts the click from rendered size to desired size. Example: ActualWidth
                    // 200, DesiredWidth 100 and click X 50 give a factor of 0.5 and grab X 25. A
                    // NaN desired size or a zero actual width falls back to 1, which also avoids
                    // dividing by zero.
                    double widthScale = double.IsNaN(ddContent.DesiredWidth) || 0 == fwe.ActualWidth ? 1 : ddContent.DesiredWidth / fwe.ActualWidth;
                    double heightScale = double.IsNaN(ddContent.DesiredHeight) || 0 == fwe.ActualHeight ? 1 : ddContent.DesiredHeight / fwe.ActualHeight;

                    dragStartPos = new Point(clickPoint.X * widthScale, clickPoint.Y * heightScale);
                    return;
                }

                // Drawing objects that are not a FrameworkElement keep the unscaled click
                // position.
                dragStartPos = e.GetPosition(ddCanvas);
            }
        }

        private void Associated_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isButtonDown = false;
        }

        private void Associated_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!isDraging)
            {
                isDraging = true;
                // Needs both the live button state and a press seen by this element, so a drag
                // whose button went down elsewhere does not start here.
                if (e.LeftButton == MouseButtonState.Pressed && isButtonDown)
                {
                    var position = e.GetPosition(AssociatedObject);
                    if (CheckDistance(position, origin))
                    {
                        if (IsGhostImageEnabled)
                        {
                            DragDropWithGhostImage(sender);
                        }
                        else
                        {
                            DragDropHelper.DoDragDrop(AssociatedObject, DragDropData, AllowedEffects);
                        }

                        // Clearing the press flag stops later moves from starting a second drag
                        // until the button is pressed again.
                        isButtonDown = false;
                        e.Handled = true;
                        dragGhost = null;
                    }
                }
                isDraging = false;
            }
        }

        private bool CheckDistance(Point x, Point y)
        {
            // Either axis reaching its threshold is enough. Example: with a horizontal minimum of
            // 4, moving 5 pixels sideways starts the drag even with no vertical movement.
            return Math.Abs(x.X - y.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(x.Y - y.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }

        private void CreateDragGhost(object sender, UIElement root)
        {
            var ghostCanvas = LogicalTreeHelpers.FindVisualChild(sender, GhostObjectName) as UIElement;
            
            // Fallback size, replaced whenever the named element provides drag content; without
            // such content no ghost is built and dragGhost stays null.
            var desiredWidth = 120.0;
            var desiredHeight = 40.0;

            if (ghostCanvas is IDragDropContent ddContent)
            {
                desiredWidth = ddContent.DesiredWidth;
                desiredHeight = ddContent.DesiredHeight;

                // Half opacity, anchored at the scaled grab point, so the ghost shows the grabbed
                // spot under the pointer.
                dragGhost = new DragAdorner(root, ddContent.GetDrawingObject() as UIElement, 0.5, dragStartPos, desiredWidth, desiredHeight);
            }
        }

        [CoverageExclude]
        private void DragDropWithGhostImage(object sender)
        {
            UIElement root = null;
            // Picks the first window whose content is a UIElement with an adorner layer; the ghost
            // is drawn in that layer and follows the pointer over that root.
            foreach (var window in Application.Current.Windows.OfType<Window>())
            {
                root = window.Content as UIElement;
                if (root != null)
                {
                    layer = AdornerLayer.GetAdornerLayer(root);
                    if (layer != null)
                    {
                        break;
                    }
                }
            }

            if (root != null)
            {
                root.DragOver += Root_DragOver;
                root.DragEnter += Root_DragEnter;
                root.DragLeave += Root_DragLeave;

                CreateDragGhost(sender, root);
                SetClickPoint();

                DragDropHelper.DoDragDrop(AssociatedObject, DragDropData, AllowedEffects);

                // The ghost is taken out of the layer once the drag call returns, so it does not
                // stay on screen after the drop.
                if (dragGhost != null)
                {
                    layer?.Remove(dragGhost);
                }

                // Handlers are detached after each drag, so ghost tracking runs only during drags
                // started here.
                root.DragOver -= Root_DragOver;
                root.DragEnter -= Root_DragEnter;
                root.DragLeave -= Root_DragLeave;
            }
        }

        [CoverageExclude]
        private void Root_DragEnter(object sender, DragEventArgs e)
        {
            if (layer != null && dragGhost != null)
            {
                // is draged object over a DesignCanvas, the scale will be applied to the ghost
                layer.Add(dragGhost);
                if (e.OriginalSource is IDroppedPanel dropCanvas)
                {
                    // The new scale takes effect at the next offset update, because LeftOffset and
                    // TopOffset multiply the grab point by it.
                    dragGhost.Scale = dropCanvas.Zoom;
                }
            }
        }

        [CoverageExclude]
        private void Root_DragLeave(object sender, DragEventArgs e)
        {
            if (layer != null && dragGhost != null)
            {
                layer.Remove(dragGhost);
            }
        }

        [CoverageExclude]
        private void Root_DragOver(object sender, DragEventArgs e)
        {
            if (!isDraging)
            {
                return;
            }

            if (dragGhost != null)
            {
                // Position is measured against the window root, the same element the adorner is
                // placed over.
                var position = e.GetPosition(sender as IInputElement);
                dragGhost.LeftOffset = position.X;
                dragGhost.TopOffset = position.Y;
            }
        }

        private void SetClickPoint()
        {
            if (DragDropData is IDropData dropData)
            {
                // Drop data that implements IDropData receives the scaled grab point; other data
                // is passed on unchanged.
                dropData.ClickPoint = dragStartPos;
            }
        }

        public static readonly DependencyProperty AllowedEffectsProperty = DependencyProperty.Register(
            "AllowedEffects",
            typeof(DragDropEffects),
            typeof(DragStartBehavior),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty DragDropDataProperty = DependencyProperty.Register(
            "DragDropData",
            typeof(object),
            typeof(DragStartBehavior),
            new PropertyMetadata(null));

        public static readonly DependencyProperty GhostObjectNameProperty = DependencyProperty.Register(
            "GhostObjectName",
            typeof(string),
            typeof(DragStartBehavior),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsGhostImageEnabledProperty = DependencyProperty.Register(
            "IsGhostImageEnabled",
            typeof(bool),
            typeof(DragStartBehavior),
            new PropertyMetadata(false));
    }
}
