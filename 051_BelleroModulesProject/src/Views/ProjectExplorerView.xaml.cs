using System.Windows.Controls;

namespace Bellero.Modules.Project.Views
{
    /// <summary>
    /// Represents the project explorer view.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class ProjectExplorerView : UserControl
    {
        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectExplorerView"/> class.
        /// </summary>
        public ProjectExplorerView()
        {
            // Builds the empty grid that this explorer view defines.
            InitializeComponent();
        }
        #endregion
    }
}
