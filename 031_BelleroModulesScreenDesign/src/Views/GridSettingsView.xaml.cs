namespace Bellero.Modules.ScreenDesign.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Mvvm;

    /// <summary>
    /// Interaction logic for GridSettingsView.xaml
    /// </summary>
    public partial class GridSettingsView : UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridSettingsView"/> class.
        /// </summary>
        public GridSettingsView()
        {
            // IView lets Prism treat this control as a view and assign its DataContext.
            InitializeComponent();
        }
    }
}
