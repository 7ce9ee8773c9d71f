namespace Bellero.Modules.ScreenDesign.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Mvvm;

    /// <summary>
    /// Interaction logic for ColorSetToolBarView.xaml
    /// </summary>
    public partial class ColorSetToolBarView : UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSetToolBarView"/> class.
        /// </summary>
        public ColorSetToolBarView()
        {
            // IView lets Prism treat this control as a view and assign its DataContext.
            InitializeComponent();
        }
    }
}
