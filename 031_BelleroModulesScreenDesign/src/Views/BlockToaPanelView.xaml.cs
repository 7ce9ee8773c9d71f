namespace Bellero.Modules.ScreenDesign.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BlockToaPanelView.xaml
    /// </summary>
    public partial class BlockToaPanelView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BlockToaPanelView"/> class.
        /// </summary>
        public BlockToaPanelView()
        {
            // This loads the layout from BlockToaPanelView.xaml, which holds the bindings.
            InitializeComponent();
        }
    }
}
