/*
 * Code-behind of the binding selector dialog: the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Bellero.Modules.AlarmManagement.Views.Dialogs
{
    public partial class AlarmBindingSelectorView : UserControl
    {
        public AlarmBindingSelectorView()
        {
            InitializeComponent();
        }
    }
}
