/*
 * Code-behind that only loads the progress bar XAML; ProgressBarViewModel creates it and hands it
 * to the dialog service to host.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Infrastructure.ProgressBar
{
    /// <summary>
    /// Interaction logic for ProgressBarView.xaml
    /// </summary>
    public partial class ProgressBarView : UserControl
    {
        public ProgressBarView()
        {
            InitializeComponent();
        }
    }
}
