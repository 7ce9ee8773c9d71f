namespace Bellero.Modules.ScreenDesign.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PanelTreeToolBarView.xaml
    /// </summary>
    public partial class PanelTreeToolBarView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelTreeToolBarView"/> class.
        /// </summary>
        public PanelTreeToolBarView()
        {
            // This loads the layout from PanelTreeToolBarView.xaml, which holds the bindings.
            InitializeComponent();
        }
    }
}
