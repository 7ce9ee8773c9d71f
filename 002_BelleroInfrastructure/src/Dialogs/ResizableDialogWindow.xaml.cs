/*
 * Does the same once-only re-measure and close-time content clearing as the plain dialog window,
 * and adds a mouse hook that hands sizing over to the user.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Infrastructure.Dialogs
{
    public partial class ResizableDialogWindow : Window
    {
        private bool IsContentResized;
        public ResizableDialogWindow()
        {
            this.InitializeComponent();
        }

        private void WindowDialog_Closed(object sender, EventArgs e)
        {
            this.DriverContentControl.Content = null;
        }

        private void WindowDialog_ContentRendered(object sender, EventArgs e)
        {
            if (!this.IsContentResized)
            {
                // invalidating measure forces the window to optimize it's size for the new content
                this.InvalidateMeasure();

                this.IsContentResized = true;
            }
        }

        private void UserControlDialog_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On a left press while the width still follows the content, sizing switches to Manual
            // so that later content changes no longer reset a width the user has set. Height and
            // WidthAndHeight modes are left as they are.
            if (this.SizeToContent == SizeToContent.Width)
            {
                this.SizeToContent = SizeToContent.Manual;
            }
        }
    }
}
