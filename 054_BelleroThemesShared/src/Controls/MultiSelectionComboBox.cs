/*
 * A ListBox shown as a combo-style drop-down, defaulting to multiple selection, whose item
 * containers toggle on click. Its PART_DropDown template part is kept in step with IsDropDownOpen.
 * Each selection change republishes the selection through SelectedValuesInternal and the
 * three-state IsAllSelected, which only the control may set. The bindable SelectedValues is
 * refreshed only while the drop-down is closed, so edits made while it is open arrive in one
 * update on close. Setting SelectedValues from outside replaces the selection. Unset selection-box
 * templates fall back to the item templates.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Bellero.ThemesShared.Controls
{
    public class MultiSelectionComboBox : ListBox
    {
        #region Static Fields

        private static readonly Type OwnerType = typeof(MultiSelectionComboBox);

        #endregion Static Fields

        #region Commands

        /// <summary>
        /// Bound by the constructor to ExecuteToggleSelectAll and enabled only when the list has
        /// items.
        /// </summary>
        public static readonly RoutedUICommand ToggleSelectAllCommand = new RoutedUICommand("ToggleSelectAll", "ToggleSelectAll", OwnerType);

        #endregion Commands

        #region CTOR

        static MultiSelectionComboBox()
        {
            SelectionModeProperty.OverrideMetadata(typeof(MultiSelectionComboBox), new FrameworkPropertyMetadata(SelectionMode.Multiple));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectionComboBox), new FrameworkPropertyMetadata(typeof(MultiSelectionComboBox)));
        }

        public MultiSelectionComboBox()
                {
            // Coercing at construction makes the selection-box template and selector fall back to
            // ItemTemplate and ItemTemplateSelector while they are unset.
            CoerceValue(SelectionBoxTemplateProperty);
            CoerceValue(SelectionBoxTemplateSelectorProperty);
            this.CommandBindings.Add(new CommandBinding(ToggleSelectAllCommand, ExecuteToggleSelectAll, CanExecuteToggleSelectAll));
                }

        #endregion

        #region Private Functions

        private void CanExecuteToggleSelectAll(object sender, CanExecuteRoutedEventArgs e)
            {
            e.CanExecute = Items.Count > 0;
                }

        private void ExecuteToggleSelectAll(object sender, ExecutedRoutedEventArgs e)
                {
            if (Items.Count == 0)
                return;
            // Only a full selection is cleared; false (nothing) or null (partial) selects
            // everything. For example, 3 of 5 selected gives null, so all 5 become selected.
            if (IsAllSelected == true)
                        {
                UnselectAll();
            }
            else
            {
                SelectAll();
            }

        }

        /// <summary>
        /// Mirrors whether AllSelectionTemplate is set into the read-only HasAllSelectionTemplate.
        /// </summary>
        private static void OnAllSelectionTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MultiSelectionComboBox)d).HasAllSelectionTemplate = e.NewValue != null;
        }

        /// <summary>
        /// Pushes the new value into the template's drop-down part and raises
        /// IsDropDownOpenChanged. The part's change handler, added in OnApplyTemplate, writes the
        /// value back. A dependency property set to its current value raises no change callback, so
        /// the round trip ends there.
        /// </summary>
        private static void OnIsDropDownOpenChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (MultiSelectionComboBox)d;
            var isDropDownOpen = (bool)e.NewValue;
            var eventArgs = new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, isDropDownOpen, IsDropDownOpenChangedEvent)
            {
                Source = d
            };

            if (control._dropDown != null)
            {
                control._dropDown.IsDropDownOpen = isDropDownOpen;
            }

            control.RaiseEvent(eventArgs);
        }

        protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate)
        {
            // Re-coerces so a selection-box template that falls back to ItemTemplate picks up the
            // new item template.
            CoerceValue(SelectionBoxTemplateProperty);
            base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);
        }

        protected override void OnItemTemplateSelectorChanged(DataTemplateSelector oldItemTemplateSelector, DataTemplateSelector newItemTemplateSelector)
        {
            // Keeps the selection-box template selector in step when it falls back to ItemTemplateSelector.
            CoerceValue(SelectionBoxTemplateSelectorProperty);
            base.OnItemTemplateSelectorChanged(oldItemTemplateSelector, newItemTemplateSelector);
        }

        private static object CoerceSelectionBoxTemplate(DependencyObject d, object baseValue)
        {
            // An explicit value wins; null falls back to the current ItemTemplate, and the
            // constructor and OnItemTemplateChanged re-run this coercion.
            return baseValue != null
                       ? baseValue
                       : ((MultiSelectionComboBox)d).ItemTemplate;
        }

        private static object CoerceSelectionBoxTemplateSelector(DependencyObject d, object baseValue)
        {
            // Same fallback as the template coercion above, applied to ItemTemplateSelector.
            return baseValue != null
                       ? baseValue
                       : ((MultiSelectionComboBox)d).ItemTemplateSelector;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already MultiSelectionComboBoxItem serve as their own containers; all
            // others get a new one from GetContainerForItemOverride.
            return item is MultiSelectionComboBoxItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectionComboBoxItem();
        }

        #endregion

        #region Selected Values

        /// <summary>
        /// Outward-facing selection list. Setting it from outside clears the control's selection
        /// and selects the given items, while the control rewrites it itself in
        /// UpdateSelectedValues.
        /// </summary>
        public static readonly DependencyProperty SelectedValuesProperty =
            DependencyProperty.Register("SelectedValues", typeof(IList), typeof(MultiSelectionComboBox),
                                        new FrameworkPropertyMetadata(OnSelectedValuesChanged));

        /// <summary>
        /// This and IsAllSelected coerce through ValidateInternalChange, so any set outside the
        /// _isInternalUpdate window in OnSelectionChanged throws InvalidOperationException.
        /// </summary>
        public static readonly DependencyProperty SelectedValuesInternalProperty =
            DependencyProperty.Register("SelectedValuesInternal", typeof(IList), typeof(MultiSelectionComboBox),
                                        new FrameworkPropertyMetadata(null, null, ValidateInternalChange));

        public static readonly DependencyProperty IsAllSelectedProperty =
            DependencyProperty.Register("IsAllSelected", typeof(bool?), typeof(MultiSelectionComboBox),
                                        new FrameworkPropertyMetadata(false, null, ValidateInternalChange));

        public IList SelectedValues {
            get { return (IList)GetValue(SelectedValuesProperty); }
            set { SetValue(SelectedValuesProperty, value); }
        }

        public IList SelectedValuesInternal {
            get { return (IList)GetValue(SelectedValuesInternalProperty); }
            set { SetValue(SelectedValuesInternalProperty, value); }
        }

        public bool? IsAllSelected {
            get { return (bool?)GetValue(IsAllSelectedProperty); }
            set { SetValue(IsAllSelectedProperty, value); }
        }

        private static void OnSelectedValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var multiSelectionComboBox = (MultiSelectionComboBox)d;
            multiSelectionComboBox.OnSelectedValuesChanged();
        }

        private void OnSelectedValuesChanged()
        {
            // Skips writes made by UpdateSelectedValues; without this, its null assignment would
            // clear the very selection it is publishing.
            if (_updatingSelection)
            {
                return;
            }
            try
            {
                _updatingSelection = true;

                // UnselectAll raises OnSelectionChanged, whose call to UpdateSelectedValues
                // returns at once because _updatingSelection is already set.
                this.UnselectAll();

                if (this.SelectedValues != null)
                {
                    this.SetSelectedItems(this.SelectedValues);
                }
            }
            finally
            {
                _updatingSelection = false;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Saves and restores the flag rather than clearing it, so a nested call does not close
            // an outer update's window.
            var prevValue = _isInternalUpdate;

            try
            {
                // Opens the window in which ValidateInternalChange accepts writes.
                _isInternalUpdate = true;

                // These are used to notify watchers that these have changed and allow
                // view models to update without make two way bindings.
                SelectedValuesInternal = null;
                // The preceding null makes this a real change each time; assigning the same
                // SelectedItems instance twice in a row would raise no notification.
                SelectedValuesInternal = SelectedItems;

                var totalSelected = SelectedItems.Count;
                var totalInListBox = Items.Count;

                // Three states: with 5 items, 0 selected gives false, 5 gives true and 2 gives
                // null; an empty list always gives false.
                if (totalInListBox == 0 || totalSelected == 0)
                {
                    IsAllSelected = false;
                }
                else if (totalSelected == totalInListBox)
                {
                    IsAllSelected = true;
                }
                else
                {
                    IsAllSelected = null;
                }
            }
            finally
            {
                _isInternalUpdate = prevValue;
            }

            // While the drop-down is open SelectedValues is left alone; the close handler added in
            // OnApplyTemplate publishes it once.
            if (!IsDropDownOpen)
            {
                UpdateSelectedValues();
            }
        }

        private static object ValidateInternalChange(DependencyObject d, object baseValue)
        {
            if (!((MultiSelectionComboBox)d)._isInternalUpdate)
            {
                throw new InvalidOperationException("Property is for internal use. Do not set it explicitly");
            }

            return baseValue;
        }

        private void UpdateSelectedValues()
        {
            // Does nothing while either update flag is set, or when DataContext is
            // BindingOperations.DisconnectedSource, the sentinel WPF assigns to a container
            // detached from its data item.
            if (_updatingSelection || Equals(this.DataContext, BindingOperations.DisconnectedSource))
            {
                return;
            }
            try
            {
                _updatingSelection = true;

                // Same null-then-assign pattern as SelectedValuesInternal, so bindings see a
                // change even when SelectedItems is the same instance.
                SelectedValues = null;
                SelectedValues = SelectedItems;
            }
            finally
            {
                _updatingSelection = false;
            }
        }

        #endregion Selected Values

        #region ControlTemplate Parts

        /// <summary>
        /// Set while SelectedValues and the ListBox selection are being copied into each other,
        /// blocking the reverse copy.
        /// </summary>
        private bool _updatingSelection;
        private DropDown _dropDown;
        /// <summary>
        /// True only inside OnSelectionChanged's update block; ValidateInternalChange rejects
        /// writes at any other time.
        /// </summary>
        private bool _isInternalUpdate;

        public override void OnApplyTemplate()
        {
            // Without a PART_DropDown, IsDropDownOpen changes only raise the routed event, and
            // SelectedValues is updated only through OnSelectionChanged.
            _dropDown = this.GetTemplateChild("PART_DropDown") as DropDown;

            if (_dropDown != null)
            {
                _dropDown.IsDropDownOpenChanged += (_, e) =>
                {
                    // Mirrors the part's state onto this control and publishes the pending
                    // selection when it closes.
                    this.IsDropDownOpen = e.NewValue;
                    if (!this.IsDropDownOpen)
                    {
                        this.UpdateSelectedValues();
                    }
                };
            }
            base.OnApplyTemplate();
        }

        #endregion ControlTemplate Parts

        #region AllSelection

        public static readonly DependencyProperty ContentTemplateProperty =
                    DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(MultiSelectionComboBox));

        public static readonly DependencyProperty AllSelectionTemplateProperty =
            DependencyProperty.Register("AllSelectionTemplate", typeof(DataTemplate), typeof(MultiSelectionComboBox),
                new FrameworkPropertyMetadata(OnAllSelectionTemplateChanged));

        /// <summary>
        /// Read-only to callers; only OnAllSelectionTemplateChanged sets it, through this key.
        /// </summary>
        private static readonly DependencyPropertyKey HasAllSelectionTemplatePropertyKey =
            DependencyProperty.RegisterReadOnly("HasAllSelectionTemplate", typeof(bool),
                typeof(MultiSelectionComboBox), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty HasAllSelectionTemplateProperty =
                    HasAllSelectionTemplatePropertyKey.DependencyProperty;

        public static readonly DependencyProperty SelectAllButtonVisibilityProperty =
            DependencyProperty.Register("SelectAllButtonVisibility", typeof(Visibility), typeof(MultiSelectionComboBox),
                                        new FrameworkPropertyMetadata(Visibility.Collapsed));

        public DataTemplate ContentTemplate {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        public DataTemplate AllSelectionTemplate {
            get { return (DataTemplate)GetValue(AllSelectionTemplateProperty); }
            set { SetValue(AllSelectionTemplateProperty, value); }
        }

        public bool HasAllSelectionTemplate {
            get => (bool)GetValue(HasAllSelectionTemplateProperty);
            private set => SetValue(HasAllSelectionTemplatePropertyKey, value);
        }

        public Visibility SelectAllButtonVisibility {
            get { return (Visibility)GetValue(SelectAllButtonVisibilityProperty); }
            set { SetValue(SelectAllButtonVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SelectionBoxTemplateProperty =
                    DependencyProperty.Register("SelectionBoxTemplate", typeof(DataTemplate), typeof(MultiSelectionComboBox),
                        new FrameworkPropertyMetadata(null, CoerceSelectionBoxTemplate));

        public static readonly DependencyProperty SelectionBoxTemplateSelectorProperty =
                    DependencyProperty.Register("SelectionBoxTemplateSelector", typeof(DataTemplateSelector), typeof(MultiSelectionComboBox),
                        new FrameworkPropertyMetadata(null, CoerceSelectionBoxTemplateSelector));

        public DataTemplate SelectionBoxTemplate {
            get { return (DataTemplate)GetValue(SelectionBoxTemplateProperty); }
            set { SetValue(SelectionBoxTemplateProperty, value); }
        }

        public DataTemplateSelector SelectionBoxTemplateSelector {
            get { return (DataTemplateSelector)GetValue(SelectionBoxTemplateSelectorProperty); }
            set { SetValue(SelectionBoxTemplateSelectorProperty, value); }
        }

        #endregion AllSelection

        #region IsDropDownOpen

        public static readonly RoutedEvent IsDropDownOpenChangedEvent = EventManager.RegisterRoutedEvent("IsDropDownOpenChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<bool>), OwnerType);

        /// <summary>
        /// Its change callback syncs PART_DropDown and raises IsDropDownOpenChangedEvent with the
        /// old and new values.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), OwnerType, new FrameworkPropertyMetadata(false,
                OnIsDropDownOpenChangedCallback));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), OwnerType, new FrameworkPropertyMetadata(false));

        /// <summary>
        /// AddOwner reuses existing properties, so this control shares their metadata and defaults
        /// instead of registering new ones.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownHeightProperty = ComboBox.MaxDropDownHeightProperty.AddOwner(OwnerType);

        public static readonly DependencyProperty PopupCustomPlacementProperty =
            DependencyProperty.Register("PopupCustomPlacement", typeof(CustomPlacement), OwnerType, new FrameworkPropertyMetadata(CustomPlacement.None));

        public static readonly DependencyProperty ApplyMinPopupWidthProperty =
            DependencyProperty.Register("ApplyMinPopupWidth", typeof(bool), OwnerType, new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DropDown.PopupHorizontalOffsetProperty.AddOwner(OwnerType);

        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DropDown.PopupVerticalOffsetProperty.AddOwner(OwnerType);

        /// <summary>
        /// Occurs when the IsDropDownOpen property has changed.
        /// </summary>
        /// <remarks>
        /// Sometime use IsDropDownOpen is more handy than use IsDropDownOpenChangedEvent.
        /// </remarks>
        public event RoutedPropertyChangedEventHandler<bool> IsDropDownOpenChanged {
            add => AddHandler(IsDropDownOpenChangedEvent, value);
            remove => RemoveHandler(IsDropDownOpenChangedEvent, value);
        }

        public bool IsDropDownOpen {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        public double MaxDropDownHeight {
            get => (double)GetValue(MaxDropDownHeightProperty);
            set => SetValue(MaxDropDownHeightProperty, value);
        }

        public bool IsReadOnly {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public CustomPlacement PopupCustomPlacement {
            get => (CustomPlacement)GetValue(PopupCustomPlacementProperty);
            set => SetValue(PopupCustomPlacementProperty, value);
        }

        public bool ApplyMinPopupWidth {
            get => (bool)GetValue(ApplyMinPopupWidthProperty);
            set => SetValue(ApplyMinPopupWidthProperty, value);
        }

        public double PopupHorizontalOffset {
            get => (double)GetValue(PopupHorizontalOffsetProperty);
            set => SetValue(PopupHorizontalOffsetProperty, value);
        }

        public double PopupVerticalOffset {
            get => (double)GetValue(PopupVerticalOffsetProperty);
            set => SetValue(PopupVerticalOffsetProperty, value);
        }

        #endregion  IsDropDownOpen
    }

    public class MultiSelectionComboBoxItem : ListBoxItem
    {
        static MultiSelectionComboBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectionComboBoxItem), new FrameworkPropertyMetadata(typeof(MultiSelectionComboBoxItem)));
        }

        /// <summary>
        /// Toggles selection on a press of any mouse button and marks the event handled before
        /// passing it to the base class.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            IsSelected = !IsSelected;
            e.Handled = true;
            base.OnMouseDown(e);
        }
    }

}
