using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    ///     Represents the root item of the <see cref="ObjectListView" /> which displays the root screen and its descendants
    ///     that are
    ///     rendered on screen designer view.
    /// </summary>
    public class ObjectListViewRootItem : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Attached properties let tree items store their expanded state and child count on any
        /// DependencyObject, not only this root.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.RegisterAttached("IsExpanded", typeof(bool), typeof(ObjectListViewRootItem), new PropertyMetadata(false));
        public static readonly DependencyProperty ChildrenCountProperty = DependencyProperty.RegisterAttached("ChildrenCount", typeof(int), typeof(ObjectListViewRootItem), new PropertyMetadata(0));
        private readonly ScreenCanvas _screenCanvas;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ObjectListViewRootItem" /> class.
        /// </summary>
        /// <param name="screen">The root screen element for which the view hierarchy should be created.</param>
        /// <param name="screenCanvas">The associated screen canvas from screen designer view.</param>
        public ObjectListViewRootItem(PropertyObject screen, ScreenCanvas screenCanvas)
        {
            _screenCanvas = screenCanvas ?? throw new ArgumentNullException(nameof(screenCanvas));
            Model = screen ?? throw new ArgumentNullException(nameof(screen));
        }

        /// <summary>
        ///     Gets reference to the associated element in editor canvas.
        /// </summary>
        public PropertyObject Model { get; }

        /// <summary>
        ///     Gets reference to the root element of this screen.
        /// </summary>
        public IContainerElement RootElement => _screenCanvas.RootElement;

        /// <summary>
        ///     Gets the collection of direct children of this item.
        /// </summary>
        public ElementCollection Children => _screenCanvas.Children;

        /// <summary>
        /// Selecting the root clears every selected canvas item, so the root and child elements are
        /// never selected together.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            //// If this property is becoming selected, clear all other selected items
            if (ReferenceEquals(e.Property, ScreenCanvas.IsSelectedProperty)
                && (bool)e.NewValue)
            {
                _screenCanvas.SelectedItems.Clear();
            }

            // The base call still runs after the clear, so normal dependency property handling and
            // change callbacks go ahead as usual.
            base.OnPropertyChanged(e);
        }

        /// <summary>
        ///     Called when a property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Regular property change notifications for bindings are kept separate from the
            // dependency-property override above, which has the same name but a different
            // signature.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Helper for setting IsExpanded stateful attached property.
        /// </summary>
        /// <param name="d">DependencyObject to set IsExpanded attached property on</param>
        /// <param name="value">Whether the item is expanded or not.</param>
        public static void SetIsExpanded(DependencyObject d, bool value)
        {
            // Each static accessor rejects a null target before touching the dependency property
            // system.
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            d.SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        ///     Helper for reading IsExpanded property from a DependencyObject.
        /// </summary>
        /// <param name="d">DependencyObject to read IsExpanded attached property from</param>
        /// <returns>Whether the item is expanded or not.</returns>
        public static bool GetIsExpanded(DependencyObject d)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            return (bool)d.GetValue(IsExpandedProperty);
        }

        public static void SetChildrenCount(DependencyObject d, int value)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            d.SetValue(ChildrenCountProperty, value);
        }

        public static int GetChildrenCount(DependencyObject d)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            return (int)d.GetValue(ChildrenCountProperty);
        }
    }
}
