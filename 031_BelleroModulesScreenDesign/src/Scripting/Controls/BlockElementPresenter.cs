/*
 * Hosts a single BlockElement inside a section panel, giving it an element id, a connection list,
 * a position, a stacking order and a fade-in. ElementId is the BlockElement's own property added
 * to this type; its change callback caches every non-null id, so the getter can still return an id
 * after the property is cleared. Connections is coerced to an empty collection whenever it would
 * be null. A change to Connections first notifies the hosted BlockElement through its dispatcher
 * and then invalidates the measure of the enclosing BlockSectionPanel. Left and Top read and write
 * that panel's attached properties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Presenter representing <see cref="BlockElement"/> in <see cref="BlockSectionItem"/>.
    /// </summary>
    public class BlockElementPresenter : ContentPresenter
    {
        /// <summary>
        /// Holds the last non-null ElementId seen by OnElementIdChanged. Nothing here resets it to
        /// null, so once set it outlives a cleared property value.
        /// </summary>
        private object _cachedId;

        public static readonly DependencyProperty ElementIdProperty =
            BlockElement.ElementIdProperty.AddOwner(typeof(BlockElementPresenter), new FrameworkPropertyMetadata(OnElementIdChanged));

        public static readonly DependencyProperty ConnectionsProperty = DependencyProperty.Register(
            "Connections",
            typeof(ConnectionInfoCollection),
            typeof(BlockElementPresenter),
            new FrameworkPropertyMetadata(null, OnConnectionsChanged, CoerceConnections));

        private static void OnElementIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value leaves the cache alone, which keeps the previous id readable.
            if (e.NewValue != null)
            {
                // Eğer element silindiyse ve id'sine erişmek istendiyse elementin data context'inden
                // element id erişimi yapılamıyor. Bu nedenden dolayı önceki id veri message blokta tutuluyor.
                ((BlockElementPresenter)d)._cachedId = e.NewValue;
            }
        }

        [Bindable(true), Category("Scripting"), Browsable(false)]
        public object ElementId
        {
            // The cache wins whenever it is set, and it matches the current value whenever that
            // value is non-null. The getter falls back to the dependency property only before any
            // id has arrived.
            get => _cachedId ?? GetValue(ElementIdProperty);
            set => SetValue(ElementIdProperty, value);
        }

        [Bindable(true), Category("Scripting"), Browsable(false)]
        public ConnectionInfoCollection Connections
        {
            get => GetValue(ConnectionsProperty) as ConnectionInfoCollection;
            set => SetValue(ConnectionsProperty, value);
        }

        public BlockElement BlockElement
        {
            get
            {
                // The hosted BlockElement is taken to be the first visual child. A presenter whose
                // content has not been applied yet has no children and returns null.
                if (VisualChildrenCount > 0)
                {
                    return GetVisualChild(0) as BlockElement;
                }

                return null;
            }
        }

        internal double Left
        {
            get => BlockSectionPanel.GetLeft(this);
            set => BlockSectionPanel.SetLeft(this, value);
        }

        internal double Top
        {
            get => BlockSectionPanel.GetTop(this);
            set => BlockSectionPanel.SetTop(this, value);
        }

        internal int ZIndex
        {
            get => Panel.GetZIndex(this);
            // SetCurrentValue changes the z-index without replacing a binding or style setter on
            // ZIndex.
            set => SetCurrentValue(Panel.ZIndexProperty, value);
        }

        public BlockElementPresenter()
        {
            IsVisibleChanged += OnIsVisibleChanged;
            // Starts fully transparent. OnIsVisibleChanged is what raises opacity to 1.
            Opacity = 0;
            // Runs the coercion once so that Connections holds an empty collection even when
            // nothing is ever assigned.
            CoerceValue(ConnectionsProperty);
        }

        /// <summary>
        /// Fires on every visibility change, in both directions. Each call builds a new storyboard
        /// that fades opacity from 0 to 1 over 1.5 seconds.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(1500)))
            {
                EasingFunction = new BackEase(),
            };
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));

            var s = new Storyboard();
            s.Children.Add(animation);

            // The storyboard uses the default fill behaviour, so Opacity stays at its final value
            // after the animation ends.
            BeginStoryboard(s);
        }

        /// <summary>
        /// Declared async void because property-changed callbacks must return void.
        /// </summary>
        private static async void OnConnectionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not BlockElementPresenter presenter)
                return;

            var blockElement = presenter.BlockElement;
            if (blockElement != null)
            {
                // InvokeAsync queues the notification on the element's dispatcher, and the await
                // holds back the panel invalidation until the notification has run.
                await blockElement.Dispatcher.InvokeAsync(blockElement.NotifyConnectionChanged);
            }
            
            // Forces the parent panel to re-measure after a connection change. The
            // null-conditional skips this when the presenter is not inside a BlockSectionPanel.
            Utils.GetVisualParent<BlockSectionPanel>(presenter)?.InvalidateMeasure();
        }

        private static object CoerceConnections(DependencyObject d, object baseValue)
        {
            // Replaces a null value with a new empty collection, so the Connections getter does
            // not return null for a null assignment.
            return baseValue ?? new ConnectionInfoCollection();
        }
    }
}
