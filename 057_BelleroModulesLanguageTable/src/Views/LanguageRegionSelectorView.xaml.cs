using System.Windows.Controls;

namespace Bellero.Modules.LanguageTable.Views
{
    /// <summary>Interaction logic for LanguageRegionSelectorView.xaml.</summary>
    public partial class LanguageRegionSelectorView : UserControl
    {
        /// <summary>Initializes a new instance of the <see cref="LanguageRegionSelectorView" /> class.</summary>
        public LanguageRegionSelectorView()
        {
            // Loads the XAML that defines the language table combo box; the control has no other
            // logic.
            InitializeComponent();
        }
    }
}
