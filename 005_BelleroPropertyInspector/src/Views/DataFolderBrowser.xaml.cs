using System.Windows.Controls;


namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for DataFolderBrowser.xaml
    /// </summary>
    public partial class DataFolderBrowser : UserControl
    {
        /// <summary>
        /// Code-behind only loads the layout: a path text box with a browse button beside it.
        /// </summary>
        public DataFolderBrowser()
        {
            InitializeComponent();
        }
    }
}
