/*
 * Plain dialog window that re-measures itself once after its content first renders and empties its
 * content control when it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Infrastructure.Dialogs
{
    public partial class DialogWindow : Window
    {
        private bool IsContentResized;
        public DialogWindow()
        {
            this.InitializeComponent();
        }

        private void WindowDialog_Closed(object sender, EventArgs e)
        {
            // Clearing the content on close means the hosted object is no longer held by this
            // window's content control.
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
    }
}
