using System.Windows.Controls;
using Bellero.Core;
using Domain.Core;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    ///     Represents NewFolderDialog.
    /// </summary>
    public partial class NewFolderDialog
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="NewFolderDialog" /> class.
        /// </summary>
        public NewFolderDialog()
        {
            // Builds the component tree declared in the XAML, including NavigationTypeComboBox.
            this.InitializeComponent();
        }
    }
}
