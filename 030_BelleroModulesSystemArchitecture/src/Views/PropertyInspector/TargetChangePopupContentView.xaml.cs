/*
 * Code-behind for the target change popup content; the constructor only loads the component tree
 * defined in XAML.
 */
namespace Bellero.Modules.SystemArchitecture.Views.PropertyInspector
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TargetChangePopupContentView.xaml
    /// </summary>
    public partial class TargetChangePopupContentView : UserControl
    {
        public TargetChangePopupContentView()
        {
            this.InitializeComponent();
        }
    }
}
