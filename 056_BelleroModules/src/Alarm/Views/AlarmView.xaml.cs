/*
 * Code-behind for the alarm view that only loads its XAML.
 */
using System.Windows;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Alarm.Views
{
    public partial class AlarmView : IView
    {
        public AlarmView()
        {
            InitializeComponent();
        }
    }
}
