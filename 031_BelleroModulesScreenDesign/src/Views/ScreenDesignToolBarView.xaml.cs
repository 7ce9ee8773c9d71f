namespace Bellero.Modules.ScreenDesign.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Mvvm;

    /// <summary>
    /// Interaction logic for ScreenDesignToolBarView.xaml
    /// </summary>
    public partial class ScreenDesignToolBarView : UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenDesignToolBarView"/> class.
        /// </summary>
        public ScreenDesignToolBarView()
        {
            // IView lets Prism treat this toolbar as a view and assign its DataContext.
            InitializeComponent();
        }
    }
}
