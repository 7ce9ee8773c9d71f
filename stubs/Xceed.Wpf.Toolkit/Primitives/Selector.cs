// Stand-in for Xceed.Wpf.Toolkit.Primitives.Selector, SelectorItem and ItemSelectionChangedEventArgs (outside library,
// not served by NuGet): a list whose items are ticked on and off; SelectedItems holds the ticked items and each
// change raises ItemSelectionChanged.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

    public class ItemSelectionChangedEventArgs : RoutedEventArgs
    {
        public ItemSelectionChangedEventArgs(RoutedEvent routedEvent, object source, object item, bool isSelected)
            : base(routedEvent, source)
        {
            Item = item;
            IsSelected = isSelected;
        }

        public object Item { get; }

        public bool IsSelected { get; }
    }

    public class Selector : ItemsControl
    {
        public static readonly RoutedEvent ItemSelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "ItemSelectionChanged", RoutingStrategy.Bubble, typeof(ItemSelectionChangedEventHandler), typeof(Selector));

        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();

        public Selector()
        {
            selectedItems.CollectionChanged += OnSelectedItemsChanged;
        }

        public event ItemSelectionChangedEventHandler ItemSelectionChanged
        {
            add => AddHandler(ItemSelectionChangedEvent, value);
            remove => RemoveHandler(ItemSelectionChangedEvent, value);
        }

        /// <summary>
        /// In this stub SelectedItems is the only record of the ticks; the library's Selector also
        /// keeps them as the text SelectedValue, joined by Delimiter, and can follow a
        /// SelectedMemberPath on the items, and neither exists here.
        /// </summary>
        public IList SelectedItems => selectedItems;

        protected override bool IsItemItsOwnContainerOverride(object item) => item is SelectorItem;

        protected override DependencyObject GetContainerForItemOverride() => new SelectorItem();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is SelectorItem container)
            {
                container.Owner = this;
                container.IsSelected = selectedItems.Contains(item);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            foreach (var item in selectedItems.Where(i => !Items.Contains(i)).ToList())
            {
                selectedItems.Remove(item);
            }
        }

        /// <summary>A container was ticked or unticked by the user.</summary>
        internal void OnContainerSelectionChanged(SelectorItem container, bool isSelected)
        {
            var item = ItemContainerGenerator.ItemFromContainer(container);
            if (item == DependencyProperty.UnsetValue)
            {
                return;
            }

            if (isSelected && !selectedItems.Contains(item))
            {
                selectedItems.Add(item);
            }
            else if (!isSelected)
            {
                selectedItems.Remove(item);
            }
        }

        protected virtual void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var item in Items)
                {
                    if (ItemContainerGenerator.ContainerFromItem(item) is SelectorItem container && container.IsSelected)
                    {
                        container.SetSelectedSilently(false);
                        RaiseEvent(new ItemSelectionChangedEventArgs(ItemSelectionChangedEvent, this, item, false));
                    }
                }

                return;
            }

            Notify(e.OldItems, false);
            Notify(e.NewItems, true);
        }

        private void Notify(IList items, bool isSelected)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                (ItemContainerGenerator.ContainerFromItem(item) as SelectorItem)?.SetSelectedSilently(isSelected);
                RaiseEvent(new ItemSelectionChangedEventArgs(ItemSelectionChangedEvent, this, item, isSelected));
            }
        }
    }

    /// <summary>An item of a <see cref="Selector"/>: a tick box with the item's content.</summary>
    public class SelectorItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(SelectorItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));

        private bool silent;

        public SelectorItem()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(IsSelected)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            checkBox.SetBinding(ContentProperty, new Binding(nameof(Content)) { RelativeSource = RelativeSource.TemplatedParent });
            checkBox.SetBinding(ContentTemplateProperty, new Binding(nameof(ContentTemplate)) { RelativeSource = RelativeSource.TemplatedParent });
            Template = new ControlTemplate(typeof(SelectorItem)) { VisualTree = checkBox };
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        internal Selector Owner { get; set; }

        internal void SetSelectedSilently(bool value)
        {
            silent = true;
            try
            {
                IsSelected = value;
            }
            finally
            {
                silent = false;
            }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (SelectorItem)d;
            if (!item.silent)
            {
                item.Owner?.OnContainerSelectionChanged(item, (bool)e.NewValue);
            }
        }
    }
}
