/*
 * Code-behind for the Prism view shown inside the target-change popup; TargetChangeView creates a
 * new instance as that window's content.
 */
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.TargetChange
{
    public partial class TargetChangePopupContentView : UserControl, IView
    {
        #region CTOR

        public TargetChangePopupContentView()
        {
            InitializeComponent();
        }
        #endregion 
    }
}
