/*
 * Code-behind for the target binding selector; the constructor only loads its XAML-defined
 * component tree.
 */
namespace Bellero.Modules.SystemArchitecture.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TargetBindingSelectorView.xaml
    /// </summary>
    public partial class TargetBindingSelectorView : UserControl
    {
        public TargetBindingSelectorView()
        {
            this.InitializeComponent();
        }
    }
}
