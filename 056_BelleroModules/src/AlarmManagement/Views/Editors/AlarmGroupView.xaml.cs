/*
 * Code-behind of the alarm group grid editor: the constructor only loads its XAML.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.AlarmManagement.Views.Editors
{
    public partial class AlarmGroupView : BaseGridView
    {
        public AlarmGroupView()
        {
            InitializeComponent();
        }
    }
}
