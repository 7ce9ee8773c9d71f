using Bellero.Infrastructure.Interfaces.Variables;
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    /// <summary>
    /// Interaction logic for DuplicateErrorView.xaml
    /// </summary>
    public partial class DuplicateErrorView : UserControl, IDuplicateErrorView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateErrorView"/> class.
        /// </summary>
        public DuplicateErrorView()
        {
            // Implements IDuplicateErrorView so it can be resolved through that interface; the
            // list content is filled from outside.
            InitializeComponent();
        }
    }
}
