/*
 * Code-behind of the alarm container editor: the constructor only loads its XAML content.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.AlarmManagement.Views.Editors
{
    public partial class AlarmContainerView : StoreSpecificView
    {
        public AlarmContainerView()
        {
            InitializeComponent();
        }
    }
}
