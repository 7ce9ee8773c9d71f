/*
 * Code-behind for a user control whose key-down handler filters keys by the name of their Key enum
 * value.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.PropertyInspector.Views
{
    public partial class WebBrowser : UserControl
    {

        #region CTOR

        public WebBrowser()
        {
            InitializeComponent();
        }

        #endregion
        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Marks the key event handled when the key's enum name holds any character outside the
            // listed letters, digits and URL punctuation.
            if (Regex.IsMatch(e.Key.ToString(), @"[^]A-Za-z0-9_.~!*''();:@&=+$,/?#[%-]+"))
            {
                e.Handled = true;
            }
        }
    }
}
