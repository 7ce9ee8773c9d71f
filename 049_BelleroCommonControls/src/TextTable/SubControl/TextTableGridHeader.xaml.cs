/*
 * Code-behind for one column header of the text table: it shows the table id, an editable title
 * and a font or language choice, and reports changes outward through two events. An id change
 * writes "id:" into its label. Title edits and combo selections raise UpdateSettingFunc, and the
 * select button raises ColumnSelectFunc. The owner must subscribe to UpdateSettingFunc, because
 * title edits are copied into Title only when that event has a subscriber.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using static System.FormattableString;

namespace Bellero.CommonControls.TextTable.SubControl
{
    public partial class TextTableGridHeader : UserControl
    {
        /// <summary>
        /// Handler type for the column-select request; the sender is the header whose button was
        /// clicked.
        /// </summary>
        public delegate void ColumnSelectFunction(object sender, EventArgs e);

        /// <summary>
        /// Raised by SelectColumnButton_Click; the owning grid uses the sender to find which column
        /// to select.
        /// </summary>
        public event ColumnSelectFunction ColumnSelectFunc;

        public delegate void UpdateSettingFunction(object sender, EventArgs e);

        /// <summary>
        /// Raised when the title text or the combo selection changes; no event is raised when there
        /// are no subscribers.
        /// </summary>
        public event UpdateSettingFunction UpdateSettingFunc;

        /// <summary>
        /// Names offered in the header's combo box; the grid passes a fresh array of font names for
        /// each header.
        /// </summary>
        public static readonly DependencyProperty LanguageSourceProperty = DependencyProperty.Register("LanguageSource", typeof(string[]), typeof(TextTableGridHeader), new FrameworkPropertyMetadata(null));

        public string[] LanguageSource
        {
            get { return (string[])GetValue(LanguageSourceProperty); }
            set { SetValue(LanguageSourceProperty, value); }
        }

        /// <summary>
        /// The entry the combo box shows for this column; the grid sets it from the region's font.
        /// </summary>
        public static readonly DependencyProperty SelectLanguageProperty = DependencyProperty.Register("SelectLanguage", typeof(string), typeof(TextTableGridHeader), new FrameworkPropertyMetadata(string.Empty));

        public string SelectLanguage
        {
            get { return (string)GetValue(SelectLanguageProperty); }
            set { SetValue(SelectLanguageProperty, value); }
        }

        /// <summary>
        /// The default is 1; OnIdChange runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty TableIdProperty = DependencyProperty.Register("TableId", typeof(int), typeof(TextTableGridHeader), new FrameworkPropertyMetadata(1, OnIdChange));

        public int TableId
        {
            get { return (int)GetValue(TableIdProperty); }
            set { SetValue(TableIdProperty, value); }
        }

        /// <summary>
        /// The column title shown and edited in HeaderTextTextBox.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("HeaderText", typeof(string), typeof(TextTableGridHeader), new FrameworkPropertyMetadata("Header"));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public TextTableGridHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes the new id followed by a colon into the label, so TableId 3 shows "3:"; Invariant
        /// keeps the number free of culture formatting.
        /// </summary>
        private static void OnIdChange(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TextTableGridHeader headerControl)
            {
                headerControl.TableIdTextBlock.Text = Invariant($"{e.NewValue}:");
            }
        }

        /// <summary>
        /// Copies the edit into Title and notifies the owner only when the text differs from Title;
        /// otherwise it writes Title back, which leaves the same text in the box.
        /// </summary>
        private void HeaderTextTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (UpdateSettingFunc != null)
            {
                if (Title != HeaderTextTextBox.Text)
                {
                    Title = HeaderTextTextBox.Text;
                    UpdateSettingFunc(this, e);
                }
                else
                {
                    HeaderTextTextBox.Text = Title;
                }
            }
        }

        /// <summary>
        /// Forwards the selection change to the owner, with the selection arguments as the event
        /// args.
        /// </summary>
        private void LanguageCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UpdateSettingFunc != null)
            {
                UpdateSettingFunc(this, e);
            }
        }

        /// <summary>
        /// Accepts only non-blank text made of letters, digits, hyphen, apostrophe or underscore,
        /// at most 200 characters; "ab_1" passes, "a b" fails on the space, and 201 valid
        /// characters fail on length.
        /// </summary>
        private bool NameValidation()
        {
            var headerText = HeaderTextTextBox.Text;

            if (!string.IsNullOrWhiteSpace(headerText))
            {
                Regex regex = new Regex(@"^[a-zA-Z0-9\-'_]+$");
                if (!regex.IsMatch(headerText))
                {
                    return false;
                }
                else if (headerText.Length <= 200)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lets the owning grid select this header's whole column.
        /// </summary>
        private void SelectColumnButton_Click(object sender, RoutedEventArgs e)
        {
            if (ColumnSelectFunc != null)
            {
                ColumnSelectFunc(this, e);
            }
        }
    }
}
