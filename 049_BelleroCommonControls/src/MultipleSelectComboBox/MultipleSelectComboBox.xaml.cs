using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.CommonControls.MultipleSelectComboBox
{
    /// <summary>
    /// Interaction logic for MultipleSelectComboBox.xaml
    /// </summary>
    public partial class MultipleSelectComboBox : UserControl
    {
        #region "Fields & Properties"

        /// <summary>
        /// Storing the Node List
        /// </summary>
        private ObservableCollection<Node> _nodeList;

        /// <summary>
        /// This property is used to display Default text when no channel is selected in ComboBox
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register("DefaultText",
            typeof(string),
            typeof(MultipleSelectComboBox),
            new UIPropertyMetadata(string.Empty));
        
        /// <summary>
        /// This property is used to get List of available items
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(ObservableCollection<Node>),
            typeof(MultipleSelectComboBox), new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// This property is used to get List of Selected items which is to be populated in ComboBox
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems",
            typeof(ObservableCollection<Node>),
            typeof(MultipleSelectComboBox),
            new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));

        /// <summary>
        /// This property is used to display Selected Items in ComboBox, by default this property will be used to display on ComboBox
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(MultipleSelectComboBox),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// This event is used to pass selectedItems to ViewModel
        /// </summary>
        private static readonly RoutedEvent SelectedItemsChanged = EventManager.RegisterRoutedEvent(
            "SelectedItemsModified",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(MultipleSelectComboBox));


        /// <summary>
        /// Event to notify about the SelectedItemsChanged
        /// </summary>
        public event RoutedEventHandler SelectedItemsModified
        {
            // The routed event is registered under the name "SelectedItemsModified", so handlers
            // attached in XAML use that name, not the field name.
            add => AddHandler(SelectedItemsChanged, value);
            remove => RemoveHandler(SelectedItemsChanged, value);
        }

        /// <summary>
        /// Default text for the Control
        /// </summary>
        public string DefaultText
        {
            get => (string)GetValue(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }

        /// <summary>
        /// ItemsSource
        /// </summary>
        public ObservableCollection<Node> ItemsSource
        {
            get => (ObservableCollection<Node>)GetValue(ItemsSourceProperty);
           set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Selected items
        /// </summary>
        public ObservableCollection<Node> SelectedItems
        {
            get {return (ObservableCollection<Node>)GetValue(SelectedItemsProperty);}

            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// Text to display it on Selection combobox
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// Constructor
        /// </summary>
        public MultipleSelectComboBox()
        {
            InitializeComponent();
            _nodeList = new ObservableCollection<Node>();
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// DisplayInControl
        /// </summary>
        internal void DisplayInControl()
        {
            _nodeList.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            // The combo binds straight to the caller's collection, so ticking a box changes
            // IsSelected on the caller's own Node objects.
            MultiSelectCombo.ItemsSource = ItemsSource;
        }

        /// <summary>
        ///  Select set of nodes to select
        /// </summary>
        internal void SelectNodes()
        {
            if (ItemsSource != null)
            {
                foreach (var node in ItemsSource)
                {
                    if (node != null)
                    {
                        // Every tick is cleared first so that nodes missing from SelectedItems end
                        // up unticked.
                        node.IsSelected = false;
                    }
                }
            }

            if (SelectedItems == null)
            {
                return;
            }

            foreach (var node in SelectedItems)
            {
                if (node == null)
                {
                    continue;
                }

                // Matching is by InternalValue, not by reference, so a SelectedItems list built
                // from copies of the nodes still ticks the right entries.
                var selectedNode = ItemsSource?.FirstOrDefault(x => x.InternalValue == node.InternalValue);

                if (selectedNode != null)
                {
                    selectedNode.IsSelected = true;
                }

                // The node in SelectedItems is ticked as well, so it stays consistent even when no
                // entry in ItemsSource matches it.
                node.IsSelected = true;
            }
        }

        /// <summary>
        /// Method to update the SelectedItems list
        /// </summary>
        internal void SetSelectedItems()
        {
            if (SelectedItems == null)
            {
                SelectedItems = new ObservableCollection<Node>();
            }

            SelectedItems.Clear();

            var selectednodes = new ObservableCollection<Node>();
            // ItemsSource must be non-null here; a null ItemsSource throws on this loop.
            foreach (Node item in ItemsSource)
            {
                if (item.IsSelected && ItemsSource.Count > 0)
                {
                    selectednodes.Add(item);
                }
            }
            // Assigning a new collection, rather than filling the old one, fires
            // OnSelectedItemsChanged, which reruns SelectNodes and SetText.
            SelectedItems = selectednodes;
            
        }

        /// <summary>
        /// Method to display selected items in ComboBox Text
        /// </summary>
        internal void SetText()
        {
            if (SelectedItems != null && ItemsSource != null)
            {
                var displayText = new StringBuilder();

                // Titles are joined in ItemsSource order, not selection order. For example,
                // ticking "B" and then "A" still shows "A,B".
                foreach (var node in ItemsSource)
                {
                    if (node.IsSelected)
                    {
                        displayText.Append(node.Title);
                        displayText.Append(',');
                    }
                }

                Text = displayText.ToString().TrimEnd(',');
            }

            if (string.IsNullOrEmpty(Text))
            {
                // If nothing is ticked, or SelectedItems is null and Text is empty, the
                // DefaultText is shown.
                Text = DefaultText;
            }
        }

        /// <summary>
        /// On Items Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = d as MultipleSelectComboBox;

            // Only the combo's source is replaced here; ticks are not reapplied until
            // SelectedItems changes.
            comboBox?.DisplayInControl();
        }

        /// <summary>
        /// On selected Items Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = d as MultipleSelectComboBox;

            // set all the checkboxes according to the SelectedItems
            comboBox?.SelectNodes();

            // now set text
            comboBox?.SetText();
        }

        /// <summary>
        /// Select all check if all items are selected, select All if some items are again unselected
        /// This will executed on both selected and unselected events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkedItem))
            {
                return;
            }

            // The "All Channels" entry is found by its display title, so renaming or translating
            // that title breaks the select-all behaviour.
            if (checkedItem.Content.ToString() == "All Channels")
            {
                if (checkedItem.IsChecked != null && checkedItem.IsChecked.Value)
                {
                    foreach (var node in ItemsSource)
                    {
                        node.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var node in ItemsSource)
                    {
                        node.IsSelected = false;
                    }
                }
            }
            else
            {
                var otherChannels = 0;
                foreach (var node in ItemsSource)
                {
                    if (node.IsSelected && node.Title != "All Channels")
                    {
                        otherChannels++;
                    }
                }

                var allChannel = ItemsSource.FirstOrDefault(i => i.Title == "All Channels");

                if (allChannel != null)
                {
                    // "All Channels" is ticked only when every other entry is ticked. For example,
                    // with 5 entries including "All Channels", it takes 4 other ticks.
                    allChannel.IsSelected = otherChannels == ItemsSource.Count - 1;
                }
            }

            // The order matters: SelectedItems is rebuilt from the ticks first, then the text is
            // set, and only then are listeners told.
            SetSelectedItems();
            SetText();
            RaiseEvent(new RoutedEventArgs(SelectedItemsChanged));
        }
         #endregion
    }
}
