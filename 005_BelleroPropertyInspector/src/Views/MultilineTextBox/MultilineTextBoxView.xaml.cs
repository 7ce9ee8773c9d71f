/*
 * Manages a single-line text box, a multi-line text box and a popup that a toggle button opens and
 * closes. The single-line text is committed to its binding source when Return is pressed or when
 * the popup closes. Opening the popup also gives its native window keyboard focus through a Win32
 * SetFocus call on the window handle of the popup's content. The single-line box's key handlers
 * switch AcceptsReturn on each keystroke: on for most key presses, off for Ctrl+V and on every key
 * release.
 */
namespace Bellero.PropertyInspector.Views.MultilineTextBox
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interop;
    using Bellero.PropertyInspector.NativeMethods;

    /// <summary>
    /// Interaction logic for MultilineTextBoxView
    /// </summary>
    public partial class MultilineTextBoxView : UserControl
    {
        #region Constructors

        public MultilineTextBoxView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Private Methods

        private void MultilineTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox textBox))
            {
                return;
            }

            if (e.Key == Key.Return)
            {
                // Inserts the line break at the caret itself and moves the caret after it. Marking
                // the event handled keeps the box's own Return handling from acting as well.
                int index = textBox.CaretIndex;
                textBox.Text = textBox.Text.Insert(index, Environment.NewLine);
                textBox.SelectionStart = index + Environment.NewLine.Length;
                e.Handled = true;
            }
            else if (e.Key == Key.System && e.SystemKey == Key.Return)
            {
                // Alt+Return arrives as Key.System with SystemKey set to Return; it is swallowed
                // so it adds no line break.
                e.Handled = true;
            }
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            UpdateTextSinglelineSource();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            switch (e.Key)
            {
                case Key.Return:
                {
                    // Return commits the typed text to the source and is consumed, so no line
                    // break is typed into the single-line box.
                    UpdateTextSinglelineSource();
                    e.Handled = true;
                    if (textBox != null)
                    {
                        textBox.AcceptsReturn = true;
                    }

                    break;
                }

                case Key.V:
                {
                    // Modifiers must be exactly Control, so Ctrl+Shift+V does not match and
                    // reaches the default branch instead.
                    if (e.KeyboardDevice?.Modifiers == ModifierKeys.Control && textBox != null)
                    {
                        textBox.AcceptsReturn = false;
                    }

                    break;
                }

                default:
                {
                    if (textBox != null)
                    {
                        textBox.AcceptsReturn = true;
                    }

                    break;
                }
            }
        }

        private void TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Each key release turns AcceptsReturn off again, so it is on only between a key press
            // and its release.
            if (sender is TextBox textBox)
            {
                textBox.AcceptsReturn = false;
            }
        }

        /// <summary>
        /// Updates binding source for txtSingleline
        /// </summary>
        private void UpdateTextSinglelineSource()
        {
            System.Windows.Data.BindingExpression bindingExpression = txtSingleline.GetBindingExpression(TextBox.TextProperty);
            bindingExpression?.UpdateSource();
        }

        /// <summary>
        /// Getting the Hwnd of the Window that contains a Popup
        /// </summary>
        /// <param name="popup">The Popup</param>
        /// <returns>Nullable hwnd</returns>
        private static IntPtr? GetHwnd(Popup popup)
        {
            // A popup's child is hosted in its own presentation source, apart from the host
            // window, so the handle is read from there; the result is null when the child is not
            // connected to one.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(popup.Child);

            return source == null ? null : source.Handle;
        }

        /// <summary>
        /// Sets the focus on a Popup
        /// </summary>
        /// <param name="popUp">The Popup</param>
        private static void SetFocus(Popup popUp)
        {
            IntPtr? hwnd = GetHwnd(popUp);

            if (hwnd != null)
            {
                NativeMethods.SetFocus(hwnd.Value);
            }
        }

        private void button_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton button)
            {
                if (button.IsChecked != null)
                {
                    // IsOpen follows the checked state; an indeterminate (null) state leaves the
                    // popup as it is.
                    popUp.IsOpen = (bool)button.IsChecked;
                    if (popUp.IsOpen)
                    {
                        SetFocus(popUp);
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
