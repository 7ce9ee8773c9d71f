/*
 * Lets the user reorder the items of an items control by pressing on an element inside an item
 * container and dragging it. The behavior is attached to that element. A left press captures the
 * mouse and sets the read-only attached IsDragging flag. Each move with the button held finds the
 * container under the pointer and marks the insertion point through a DragDropAdorner stored on
 * the items control. Release raises ItemMovingCompleted with the source and target indexes; losing
 * capture, an unresolved target or CancelDrag raise it through RaiseCancelledEvent instead. The
 * items control and the source index are cached per drag and reset by Cleanup.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Bellero.ThemesShared.Controls
{
    public class ItemsControlDragMoveBehavior : Behavior<FrameworkElement>
    {
        #region Events

        /// <summary>
        /// Both events bubble from the items control, not from the dragged element, so handlers
        /// belong on the items control or one of its ancestors.
        /// </summary>
        public static readonly RoutedEvent ItemMovingCompletedEvent =

            EventManager.RegisterRoutedEvent("ItemMovingCompleted", RoutingStrategy.Bubble, typeof(ItemMovingEventHandler), typeof(ItemsControlDragMoveBehavior));

        public static readonly RoutedEvent ItemMovingStartedEvent =

            EventManager.RegisterRoutedEvent("ItemMovingStarted", RoutingStrategy.Bubble, typeof(ItemMovingEventHandler), typeof(ItemsControlDragMoveBehavior));

        /// <summary>
        /// The static add and remove pairs let XAML attach handlers to any UIElement; a null
        /// element throws.
        /// </summary>
        public static void AddItemMovingCompletedHandler(UIElement uiElement, ItemMovingEventHandler handler)

        {
            if (uiElement == null)

            {

                throw new ArgumentNullException(nameof(uiElement));

            }


            uiElement.AddHandler(ItemMovingCompletedEvent, handler);

        }


        public static void RemoveItemMovingCompletedHandler(UIElement uiElement, ItemMovingEventHandler handler)

        {
            if (uiElement == null)

            {

                throw new ArgumentNullException(nameof(uiElement));

            }


            uiElement.RemoveHandler(ItemMovingCompletedEvent, handler);

        }


        public static void AddItemMovingStartedHandler(UIElement uiElement, ItemMovingEventHandler handler)

        {
            if (uiElement == null)

            {

                throw new ArgumentNullException(nameof(uiElement));

            }


            uiElement.AddHandler(ItemMovingStartedEvent, handler);

        }


        public static void RemoveItemMovingStartedHandler(UIElement uiElement, ItemMovingEventHandler handler)

        {
            if (uiElement == null)

            {

                throw new ArgumentNullException(nameof(uiElement));

            }


            uiElement.RemoveHandler(ItemMovingStartedEvent, handler);

        }
        #endregion

        #region Properties / Attached Properties

        /// <summary>
        /// Index of the dragged item within the items control, or -1 while no source has been
        /// resolved. It is set by the first move that finds the item's container and reset by
        /// Cleanup.
        /// </summary>
        private int _movingItemIndex = -1;

        /// <summary>
        /// Ancestor items control, found lazily from the associated element. Cleanup clears it, so
        /// each drag looks it up again.
        /// </summary>
        private ItemsControl _itemsControl;

        /// <summary>
        /// Type of item container to search for above the pointer and above the dragged element. It
        /// defaults to null, and with null no container is ever found, so a drag never gets a
        /// source index.
        /// </summary>
        public Type ContainerType

        {
            get => GetValue(ContainerTypeProperty) as Type;
            set => SetValue(ContainerTypeProperty, value);
        }

        public static readonly DependencyProperty ContainerTypeProperty =

            DependencyProperty.Register(nameof(ContainerType), typeof(Type), typeof(ItemsControlDragMoveBehavior), new FrameworkPropertyMetadata(null));


        /// <summary>
        /// Type of the ancestor that owns the items. Matching uses IsInstanceOfType, so the default
        /// of ItemsControl matches the nearest items control of any kind.
        /// </summary>
        public Type ItemsControlType

        {
            get => GetValue(ItemsControlTypeProperty) as Type;
            set => SetValue(ItemsControlTypeProperty, value);
        }

        // Using a DependencyProperty as the backing store for ItemsControlType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemsControlTypeProperty =

            DependencyProperty.Register(nameof(ItemsControlType), typeof(Type), typeof(ItemsControlDragMoveBehavior), new FrameworkPropertyMetadata(typeof(ItemsControl)));


        /// <summary>

        /// Identifies the ReadOnly IsDragging dependency property key.

        /// </summary>

        private static readonly DependencyPropertyKey IsDraggingPropertyKey

            = DependencyProperty.RegisterAttachedReadOnly("IsDragging", typeof(bool), typeof(ItemsControlDragMoveBehavior), new FrameworkPropertyMetadata(false));


        /// <summary>

        /// Identifies the IsDragging dependency property.

        /// </summary>

        public static readonly DependencyProperty IsDraggingProperty = IsDraggingPropertyKey.DependencyProperty;


        /// <summary>
        /// The flag is written only through the private key, so outside code can read it but cannot
        /// set it.
        /// </summary>
        public static bool GetIsDragging(DependencyObject d)

        {
            if (d == null)

            {

                throw new ArgumentNullException(nameof(d));

            }


            return (bool)d.GetValue(IsDraggingProperty);

        }
        #endregion

        #region Attached property - Adorner

        /// <summary>
        /// Holds one adorner per items control, so every behavior instance under the same items
        /// control reuses a single indicator.
        /// </summary>
        private static readonly DependencyProperty AdornerProperty =

            DependencyProperty.RegisterAttached("Adorner", typeof(DragDropAdorner), typeof(ItemsControlDragMoveBehavior));
        #endregion

        #region Behavior

        protected override void OnAttached()

        {
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;

            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;

            AssociatedObject.MouseMove += OnMouseMove;

            AssociatedObject.LostMouseCapture += OnLostMouseCapture;

            base.OnAttached();

        }
        protected override void OnDetaching()

        {
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;

            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;

            AssociatedObject.MouseMove -= OnMouseMove;

            AssociatedObject.LostMouseCapture -= OnLostMouseCapture;


            Cleanup();

            base.OnDetaching();

        }
        /// <summary>
        /// Resets state, marks the press handled so it travels no further along the route, and
        /// captures the mouse so moves and the release arrive even outside the element. The source
        /// index is not known yet, so the started event carries -1 as the moving index.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)

        {
            Cleanup();


            var d = AssociatedObject;


            if (GetIsDragging(d))

            {

                return;

            }


            e.Handled = true;

            d.CaptureMouse();

            d.SetValue(IsDraggingPropertyKey, true);


            if (_itemsControl == null)

            {

                _itemsControl = GetVisualParent(AssociatedObject, ItemsControlType) as ItemsControl;

            }


            // When no ancestor of ItemsControlType exists, the drag stays flagged but no started
            // event is raised; OnDragDelta repeats the lookup on later moves.
            if (_itemsControl == null)

            {

                return;

            }


            var args = new ItemMovingEventArgs(_movingItemIndex, -1, false) { RoutedEvent = ItemMovingStartedEvent };

            _itemsControl.RaiseEvent(args);

        }
        /// <summary>
        /// Runs only while this element holds capture and the flag is set. The flag is cleared
        /// before capture is released. So if the release reaches CancelDrag through
        /// LostMouseCapture, that call finds no drag and returns, and OnDragCompleted raises the
        /// only completed event.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)

        {
            var d = AssociatedObject;


            if (!d.IsMouseCaptured || !GetIsDragging(d))

            {

                return;

            }


            e.Handled = true;

            d.ClearValue(IsDraggingPropertyKey);

            d.ReleaseMouseCapture();

            OnDragCompleted();

        }
        /// <summary>
        /// Ends the drag as cancelled whenever capture now rests anywhere other than this element.
        /// </summary>
        private void OnLostMouseCapture(object sender, MouseEventArgs e)

        {
            if (Mouse.Captured != AssociatedObject)

            {

                CancelDrag();

            }

        }
        /// <summary>
        /// A move with the left button held updates the indicator. A move seen after the button is
        /// already up means the release was not received here, so capture is released and the flag
        /// cleared; this branch itself raises no event.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)

        {
            var d = AssociatedObject;


            if (!GetIsDragging(d))

            {

                return;

            }


            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)

            {

                OnDragDelta();

            }

            else

            {

                if (e.MouseDevice.Captured == d)

                {

                    d.ReleaseMouseCapture();

                }


                d.ClearValue(IsDraggingPropertyKey);

            }

        }
        /// <summary>
        /// Resolves the source index once per drag, from the container above the associated
        /// element. On every call it then recomputes the drop target under the pointer and passes
        /// it to the adorner.
        /// </summary>
        private void OnDragDelta()

        {
            if (_itemsControl == null)

            {

                _itemsControl = GetVisualParent(AssociatedObject, ItemsControlType) as ItemsControl;

            }


            if (_itemsControl == null)

            {

                return;

            }


            if (_movingItemIndex == -1)

            {

                var draggedElement = GetContainerItemFor(AssociatedObject);


                if (draggedElement == null)

                {

                    return;

                }


                _movingItemIndex = _itemsControl.ItemContainerGenerator.IndexFromContainer(draggedElement);


                // A container that this items control did not generate gives -1; the index stays
                // unresolved and the next move tries again.
                if (_movingItemIndex < 0)

                {

                    return;

                }

            }


            var (containerItem, _, dropAtBottom) = GetCurrentContainer();


            SetCurrentElement(containerItem, dropAtBottom);
        }
        /// <summary>
        /// Clears the adorner's mark, then raises ItemMovingCompleted when both source and target
        /// are known. Every early return leaves args null, and the finally block turns that into
        /// the cancelled event. Example: releasing over the source item itself makes
        /// GetCurrentContainer return a null container, so the drop is reported through
        /// RaiseCancelledEvent.
        /// </summary>
        private void OnDragCompleted()

        {
            ItemMovingEventArgs args = null;


            try

            {

                if (_itemsControl == null)

                {

                    return;

                }


                var adorner = _itemsControl.GetValue(AdornerProperty) as DragDropAdorner;

                adorner?.SetCurrentItem(null, false);


                if (_movingItemIndex < 0)

                {

                    return;

                }


                var (container, currentItemIndex, _) = GetCurrentContainer();


                if (container == null || currentItemIndex < 0)

                {

                    return;

                }


                args = new ItemMovingEventArgs(_movingItemIndex, currentItemIndex, false) { RoutedEvent = ItemMovingCompletedEvent };


                _itemsControl.RaiseEvent(args);

            }

            finally

            {

                if (args == null)

                {

                    RaiseCancelledEvent();

                }

                else

                {

                    Cleanup();

                }

            }
        }
        /// <summary>
        /// Copies the items control into a local before Cleanup clears the field, so the event can
        /// still be raised on it.
        /// </summary>
        private void RaiseCancelledEvent()

        {
            var itemsControl = _itemsControl;

            if (itemsControl == null)

            {

                return;

            }


            Cleanup();


            var args = new ItemMovingEventArgs(_movingItemIndex, -1, true) { RoutedEvent = ItemMovingCompletedEvent };


            itemsControl.RaiseEvent(args);
        }
        /// <summary>
        /// Lets outside code abort a drag; it does nothing when no drag is flagged. Capture is
        /// released only if still held, and the flag is cleared before the event is raised, so
        /// handlers see IsDragging as false.
        /// </summary>
        public void CancelDrag()

        {
            if (!GetIsDragging(AssociatedObject))

            {

                return;

            }


            if (AssociatedObject.IsMouseCaptured)

            {

                AssociatedObject.ReleaseMouseCapture();

            }


            AssociatedObject.ClearValue(IsDraggingPropertyKey);


            RaiseCancelledEvent();
        }
        /// <summary>
        /// Turns the container under the pointer into a target index. The lower half of an item
        /// means after it and the upper half means before it, adjusted for the gap the source
        /// leaves. With source 2, the upper half of item 5 gives 4 and the lower half gives 5. With
        /// source 5, the lower half of item 2 gives 3 and the upper half gives 2. A result equal to
        /// the source, such as the upper half of item 3 or the lower half of item 1 with source 2,
        /// nulls the container to mean no move.
        /// </summary>
        private (FrameworkElement Container, int CurrentItemIndex, bool DropAtBottom) GetCurrentContainer()

        {
            if (_itemsControl == null || _movingItemIndex < 0)

            {

                return (null, -1, false);

            }


            var mousePosition = Mouse.GetPosition(_itemsControl);


            // If the hit test finds nothing, or finds something that is not inside a container of
            // ContainerType, the result is (null, -1, false).
            var hitTest = _itemsControl.InputHitTest(mousePosition) as DependencyObject;


            var containerItem = GetContainerItemFor(hitTest);


            if (containerItem == null)

            {

                return (null, -1, false);

            }


            var dropAtBottom = false;


            var itemIndex = _itemsControl.ItemContainerGenerator.IndexFromContainer(containerItem);


            // The half test uses coordinates relative to the container, so each item is measured
            // on its own height.
            mousePosition = Mouse.GetPosition(containerItem);


            if (mousePosition.Y > containerItem.ActualHeight / 2)

            {

                dropAtBottom = true;

            }


            if (dropAtBottom && _movingItemIndex > itemIndex)

            {

                itemIndex++;

            }

            else if (!dropAtBottom && _movingItemIndex < itemIndex)

            {

                itemIndex--;

            }


            if (_movingItemIndex == itemIndex)

            {

                containerItem = null;

            }


            return (containerItem, itemIndex, dropAtBottom);

        }
        /// <summary>
        /// Creates the shared adorner on the first non-null target and adds it to the items
        /// control's adorner layer; a null target with no adorner yet has nothing to clear. The
        /// adorner is stored before the layer lookup, so if no layer exists this call returns
        /// without marking and later calls reuse the stored instance.
        /// </summary>
        private void SetCurrentElement(FrameworkElement containerItem, bool dropAtBottom)

        {
            if (_itemsControl == null)

            {

                return;

            }


            var adorner = _itemsControl.GetValue(AdornerProperty) as DragDropAdorner;


            if (adorner == null)

            {

                if (containerItem == null)

                {

                    return;

                }


                adorner = new DragDropAdorner(_itemsControl);

                _itemsControl.SetValue(AdornerProperty, adorner);


                var adornerLayer = AdornerLayer.GetAdornerLayer(_itemsControl);


                if (adornerLayer == null)

                {

                    return;

                }


                adornerLayer.Add(adorner);

            }


            adorner.SetCurrentItem(containerItem, dropAtBottom);
        }
        /// <summary>
        /// Resets only the per-drag cache; mouse capture, IsDragging and the adorner's mark stay as
        /// they are.
        /// </summary>
        private void Cleanup()

        {
            _itemsControl = null;

            _movingItemIndex = -1;

        }
        private FrameworkElement GetContainerItemFor(DependencyObject element)

        {
            return GetVisualParent(element, ContainerType);
        }
        /// <summary>
        /// Returns null for a null type or a null element. Otherwise it delegates to
        /// UiExtensions.GetVisualParent with IsInstanceOfType as the test, so subclasses of
        /// parentType also match. The result is cast to FrameworkElement.
        /// </summary>
        private static FrameworkElement GetVisualParent(DependencyObject child, Type parentType)

        {
            if (parentType == null)

            {

                return null;

            }


            return (child != null ? UiExtensions.GetVisualParent(child, parentType.IsInstanceOfType) : null) as FrameworkElement;
        }
        #endregion
    }
}
