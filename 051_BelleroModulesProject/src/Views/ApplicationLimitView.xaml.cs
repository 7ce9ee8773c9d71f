using System.Windows.Controls;

namespace Bellero.Modules.Project.Views
{
    /// <summary>
    /// Application limit view page
    /// </summary>
    public partial class ApplicationLimitView : UserControl
    {
        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationLimitView"/> class.
        /// </summary>
        public ApplicationLimitView()
        {
            // Builds the view with its one named text block.
            InitializeComponent();
        }
        #endregion
    }
}
