using System.Windows.Controls;

namespace Bellero.Modules.Project.Views
{
    /// <summary>
    /// Represents the project tool view.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class ProjectView : UserControl
    {
        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectView"/> class.
        /// </summary>
        public ProjectView()
        {
            // Builds the empty grid that this project view defines.
            InitializeComponent();
        }
        #endregion
    }
}
