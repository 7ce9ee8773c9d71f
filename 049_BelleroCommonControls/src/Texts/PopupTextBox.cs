/*
 * An autocomplete text control. When Text changes while the templated text box is focused,
 * ShowPopup filters ItemsSource into FilteredResult and opens a popup list. Up and Down move the
 * selection, and Return or a click writes the chosen item back into Text through UpdateTextFunc or
 * the dot-aware UpdateText. OnApplyTemplate fetches three named template parts and wires their
 * handlers, and RemoveEventHandlers and Dispose detach them again. When keyboard focus leaves, the
 * popup closes and UpdateCommand runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.CommonControls.Helper;
using Xceed.Wpf.DataGrid;

namespace Bellero.CommonControls.Texts
{
    public class PopupTextBox : Control, IDisposable
    {
        /// <summary>
        /// Template parts, null until OnApplyTemplate finds them; DetermineInputText, ShowPopup and
        /// the key and focus handlers dereference them without checks, so the template must supply
        /// all three.
        /// </summary>
        private ListBox listBoxTarget;
        private Popup popup;

        private TextBox textBox;

        public static readonly DependencyProperty ClickOpenEnableProperty =
            DependencyProperty.Register("ClickOpenEnable", typeof(bool), typeof(PopupTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty FilteredResultProperty =
            DependencyProperty.Register("FilteredResult", typeof(IEnumerable<object>), typeof(PopupTextBox), new PropertyMetadata(null));

        /// <summary>
        /// Receives (Text, ItemsSource) and returns the items to list; when it is null,
        /// DefaultFilterFunc is used.
        /// </summary>
        public static readonly DependencyProperty FilterFunctionProperty =
            DependencyProperty.Register("FilterFunction", typeof(Func<string, IEnumerable<object>, IEnumerable<object>>), typeof(PopupTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(PopupTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(PopupTextBox), new PropertyMetadata());

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(PopupTextBox), new PropertyMetadata(string.Empty, OnTextBoxTextChanged));

        /// <summary>
        /// Executed with a null parameter at the start of every ShowPopup, before filtering.
        /// </summary>
        public static readonly DependencyProperty UpdateBindingTargetProperty = DependencyProperty.Register("UpdateBindingTarget", typeof(ICommand), typeof(PopupTextBox), new PropertyMetadata());

        /// <summary>
        /// Executed with this control as the parameter each time OnLostKeyboardFocus runs.
        /// </summary>
        public static readonly DependencyProperty UpdateCommandProperty = DependencyProperty.Register("UpdateCommand", typeof(ICommand), typeof(PopupTextBox), new PropertyMetadata());

        /// <summary>
        /// Receives the current Text and the selected item and returns the new Text; unlike
        /// UpdateText, its result is assigned even when unchanged.
        /// </summary>
        public static readonly DependencyProperty UpdateTextFuncProperty = DependencyProperty.Register("UpdateTextFunc", typeof(Func<string, object, string>), typeof(PopupTextBox), new PropertyMetadata());

        public static readonly DependencyProperty WatermarkTextProperty =
            DependencyProperty.Register("WatermarkText", typeof(string), typeof(PopupTextBox), new PropertyMetadata(string.Empty));

        static PopupTextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupTextBox),
                new FrameworkPropertyMetadata(typeof(PopupTextBox)));
        }

        public event EventHandler PopupClosed;

        public bool ClickOpenEnable
        {
            get => (bool)GetValue(ClickOpenEnableProperty);
            set => SetValue(ClickOpenEnableProperty, value);
        }

        public IEnumerable<object> FilteredResult
        {
            get => (IEnumerable<object>)GetValue(FilteredResultProperty);
            set => SetValue(FilteredResultProperty, value);
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunction
        {
            get => (Func<string, IEnumerable<object>, IEnumerable<object>>)GetValue(FilterFunctionProperty);
            set => SetValue(FilterFunctionProperty, value);
        }

        /// <summary>
        /// False before a template has supplied the popup.
        /// </summary>
        public bool IsPopupOpen => popup != null && popup.IsOpen;

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand UpdateBindingTarget
        {
            get => (ICommand)GetValue(UpdateBindingTargetProperty);
            set => SetValue(UpdateBindingTargetProperty, value);
        }

        public ICommand UpdateCommand
        {
            get => (ICommand)GetValue(UpdateCommandProperty);
            set => SetValue(UpdateCommandProperty, value);
        }

        public Func<string, object, string> UpdateTextFunc
        {
            get => (Func<string, object, string>)GetValue(UpdateTextFuncProperty);
            set => SetValue(UpdateTextFuncProperty, value);
        }

        public string WatermarkText
        {
            get => (string)GetValue(WatermarkTextProperty);
            set => SetValue(WatermarkTextProperty, value);
        }

        /// <summary>
        /// Clears the Text binding and detaches template-part handlers; there are no unmanaged
        /// resources here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Detaches from the old parts before the fields are replaced, so a re-applied template
            // leaves no stale handlers calling into this control.
            RemoveEventHandlers();
            listBoxTarget = GetTemplateChild("listBoxTarget") as ListBox;
            popup = GetTemplateChild("popup") as Popup;
            textBox = GetTemplateChild("textBox") as TextBox;
            AddEventHandlers();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                BindingOperations.ClearBinding(this, TextProperty);
                RemoveEventHandlers();
            }
        }

        /// <summary>
        /// Runs whenever LostKeyboardFocus reaches this control, including when it bubbles up from
        /// the inner text box, and it raises LostFocusEvent with this control as the source.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (popup != null)
            {
                popup.IsOpen = false;
            }

            RaiseEvent(new RoutedEventArgs(LostFocusEvent));
            
            UpdateCommand?.Execute(this);
            
            InvalidateVisual();
        }

        /// <summary>
        /// Empty text returns every item unchanged. Otherwise it matches by case-sensitive ordinal
        /// substring on ToString() and returns strings, not the original objects, so
        /// {"alpha","beta"} with "ta" gives {"beta"}. A null item throws.
        /// </summary>
        private static IEnumerable<object> DefaultFilterFunc(string text, IEnumerable<object> items)
        {
            if (string.IsNullOrEmpty(text))
            {
                return items;
            }

            if (items == null)
            {
                return null;
            }

            return (from x in items select x.ToString()).Where(s => s.Contains(text)).ToArray();
        }

        /// <summary>
        /// Max throws on an empty sequence, so ShowPopup calls this only after checking Count()
        /// &gt; 0.
        /// </summary>
        private static double MaxWidthOf(IEnumerable<object> items, double fontSize)
        {
            return (from i in items select i.ToString()).Select(t => MeasureStringWidth(t, fontSize)).Max();
        }

        private static Size MeasureString(string text, double fontSize)
        {
            // Measures in a fixed Verdana typeface and en-us culture, not the text box's own font,
            // so the width is an estimate.
            var formattedText = new FormattedText(
                text,
                CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                fontSize,
                Brushes.Black,
                96d / 72d * fontSize);

            return new Size(formattedText.Width, formattedText.Height);
        }

        private static double MeasureStringWidth(string text, double fontSize)
        {
            var size = MeasureString(text, fontSize);
            return size.Width;
        }

        /// <summary>
        /// Opens the list only while the inner text box is focused, so Text set from elsewhere does
        /// not open it.
        /// </summary>
        private static void OnTextBoxTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is PopupTextBox popupTextBox) || popupTextBox.textBox == null)
            {
                return;
            }

            if (popupTextBox.textBox.IsFocused)
            {
                popupTextBox.ShowPopup();
            }
        }

        private void AddEventHandlers()
        {
            if (textBox != null)
            {
                textBox.PreviewKeyDown += OnPreviewTextBoxKeyDown;
                textBox.GotKeyboardFocus += OnTextBoxGotKeyboardFocus;
                // The ElementName binding below refers to this name.
                textBox.Name = "popupTextBox";
            }

            if (listBoxTarget != null)
            {
                listBoxTarget.PreviewMouseLeftButtonDown += OnListBoxTargetPreviewMouseLeftButtonDown;
            }

            if (popup == null)
            {
                return;
            }

            popup.Closed += OnPopupClosed;
            // While the text box holds keyboard focus the popup has StaysOpen true; once focus
            // leaves, StaysOpen becomes false and an outside click closes the popup.
            var binding = new Binding("IsKeyboardFocused") {Mode = BindingMode.OneWay, ElementName = "popupTextBox"};
            popup.SetBinding(Popup.StaysOpenProperty, binding);
        }

        /// <summary>
        /// Stops at the first item, and does nothing when nothing is selected (index -1).
        /// </summary>
        private void BackToSelectedItem()
        {
            if (listBoxTarget.SelectedIndex <= 0)
            {
                return;
            }

            listBoxTarget.SelectedIndex--;
            listBoxTarget.ScrollIntoView(listBoxTarget.SelectedItem);
        }

        /// <summary>
        /// With nothing selected, nothing changes and the popup stays open.
        /// </summary>
        private void DetermineInputText()
        {
            if (listBoxTarget.SelectedItem == null)
            {
                return;
            }

            // 独自メソッド
            if (UpdateTextFunc != null)
            {
                Text = UpdateTextFunc(Text, listBoxTarget.SelectedItem);
            }
            else
            {
                // 標準のテキスト更新
                var newText = UpdateText(listBoxTarget.SelectedItem.ToString());
                // An unchanged result returns before the caret moves or the popup closes, so the
                // popup stays open.
                if (string.Equals(newText, Text))
                {
                    return;
                }

                Text = newText;
            }

            // Places the caret at the end so typing continues after the inserted item.
            textBox.CaretIndex = Text.Length;

            if (popup.PlacementTarget is TextBox popupTarget)
            {
                popupTarget.Focus();
            }

            // Closing last matters: assigning Text above re-enters ShowPopup through
            // OnTextBoxTextChanged while the text box is focused, which would otherwise leave the
            // popup open.
            popup.IsOpen = false;
        }

        /// <summary>
        /// Stops at the last item; from index -1 it moves to 0.
        /// </summary>
        private void NextToSelectedItem()
        {
            if (listBoxTarget.SelectedIndex >= listBoxTarget.Items.Count - 1)
            {
                return;
            }

            listBoxTarget.SelectedIndex++;
            listBoxTarget.ScrollIntoView(listBoxTarget.SelectedItem);
        }

        /// <summary>
        /// A preview handler, so the clicked item is selected before DetermineInputText commits it;
        /// a click that hits no item commits the current selection.
        /// </summary>
        private void OnListBoxTargetPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is DependencyObject source &&
                ItemsControl.ContainerFromElement(listBoxTarget, source) is ListBoxItem clickedItem)
            {
                listBoxTarget.SelectedItem = listBoxTarget.ItemContainerGenerator.ItemFromContainer(clickedItem);
            }

            DetermineInputText();
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            PopupClosed?.Invoke(this, e);
        }

        private void OnPreviewTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Up is handled even when the popup is closed. Down opens the popup first and moves
            // the selection only once it is open. Return is consumed, so the text box never
            // receives it.
            if (e.Key == Key.Up)
            {
                BackToSelectedItem();
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                if (popup.IsOpen)
                {
                    NextToSelectedItem();
                }
                else
                {
                    ShowPopup();
                }

                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                DetermineInputText();
                e.Handled = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Space)
            {
                ShowPopup();
                e.Handled = true;
            }
            else if (Key.Escape == e.Key)
            {
                popup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void OnTextBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // With the default filter and empty Text, every item is listed on focus.
            if (!popup.IsOpen && ClickOpenEnable)
            {
                ShowPopup();
            }
        }

        private void RemoveEventHandlers()
        {
            if (textBox != null)
            {
                textBox.PreviewKeyDown -= OnPreviewTextBoxKeyDown;
                textBox.GotKeyboardFocus -= OnTextBoxGotKeyboardFocus;
            }

            if (listBoxTarget != null)
            {
                listBoxTarget.PreviewMouseLeftButtonDown -= OnListBoxTargetPreviewMouseLeftButtonDown;
            }

            if (popup == null)
            {
                return;
            }

            popup.Closed -= OnPopupClosed;
            // Removes the StaysOpen binding set in AddEventHandlers.
            BindingOperations.ClearBinding(popup, Popup.StaysOpenProperty);
        }

        private void ShowPopup()
        {
            UpdateBindingTarget?.Execute(null);

            if (FilterFunction != null)
            {
                FilteredResult = FilterFunction(Text, ItemsSource);
            }
            else
            {
                FilteredResult = DefaultFilterFunc(Text, ItemsSource);
            }

            // A null or empty result returns without closing an already open popup, although
            // FilteredResult has already been replaced.
            if (FilteredResult == null)
            {
                return;
            }

            if (!(FilteredResult.Count() > 0))
            {
                return;
            }

            // Preselects the top match so Return commits it at once.
            listBoxTarget.SelectedIndex = 0;
            listBoxTarget.ScrollIntoView(listBoxTarget.SelectedItem);
            popup.PlacementTarget = textBox;
            popup.IsOpen = true;

            var maxWidth = MaxWidthOf(FilteredResult, textBox.FontSize);
            // With a 120-wide text box, a longest item of 150 makes the list 180 wide, while a
            // longest item of 100 makes it 120.
            if (textBox.ActualWidth < maxWidth)
            {
                listBoxTarget.Width = maxWidth + 30;
            }
            else
            {
                listBoxTarget.Width = textBox.ActualWidth;
            }
        }

        private string UpdateText(string newValue)
        {
            // When FindParent returns a DataGridControl, the selection replaces the whole text.
            var dataGridControl = this.FindParent<DataGridControl>();
            if (dataGridControl != null)
            {
                return newValue;
            }

            // Treats Text as a dot-separated path and replaces its last segment. With item "c",
            // "a.b" gives "a.c" through the Join branch, "a." gives "a.c" by appending, and "ab"
            // has no dot, so it gives "c".
            var splitTexts = Text.Split('.');
            if (splitTexts.Count() > 1)
            {
                if (string.IsNullOrEmpty(splitTexts.Last()))
                {
                    return Text + newValue;
                }
                return string.Join(".", splitTexts.Take(splitTexts.Length - 1)) + FormattableString.Invariant($".{newValue}");
            }

            return newValue;
        }
    }
}
