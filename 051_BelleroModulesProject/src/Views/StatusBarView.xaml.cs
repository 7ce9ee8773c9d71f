/*
 * WPF user control that loads its XAML layout and is marked as a Prism view; it has no logic of
 * its own.
 */
using System.Windows.Controls;

namespace Bellero.Modules.Project.Views
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
	using Microsoft.Practices.Prism.Mvvm;

	public partial class StatusBarView : UserControl, IView
    {
        public StatusBarView()
        {
            InitializeComponent();
        }


    }

}
