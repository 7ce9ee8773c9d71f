using System.Windows.Controls;

namespace Bellero.Modules.Project.Views
{
    /// <summary>
    /// Interaction logic for MandatoryAckDialogueView.xaml
    /// </summary>
    public partial class MandatoryAckDialogueView : UserControl
    {
        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="MandatoryAckDialogueView" /> class.
        /// </summary>
        public MandatoryAckDialogueView()
        {
            // Builds the empty grid that this dialogue view defines.
            InitializeComponent();
        }
        #endregion
    }
}
