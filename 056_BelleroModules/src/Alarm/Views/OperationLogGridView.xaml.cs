/*
 * Code-behind for the operation log grid that only loads its XAML.
 */
using System.Windows;

namespace Bellero.Modules.Alarm.Views
{
    public partial class OperationLogGridView
    {
        public OperationLogGridView()
        {
            InitializeComponent();
        }
    }
}
