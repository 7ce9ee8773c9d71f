/*
 * Code-behind for the operation log view. It only loads its XAML content and takes all other
 * behaviour from StoreSpecificView.
 */
using Bellero.Core.Controls;
using Bellero.ThemesShared.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.AlarmManagement.Views.Editors
{
    /// <summary>
    /// OperationLogView.xaml 的交互逻辑
    /// </summary>
    public partial class OperationLogView : StoreSpecificView
    {
        public OperationLogView()
        {
            InitializeComponent();
        }
    }
}
