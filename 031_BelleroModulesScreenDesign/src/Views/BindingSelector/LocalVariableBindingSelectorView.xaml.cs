/*
 * Code-behind for the local variable binding selector view; it only loads the XAML-defined content
 * in its constructor.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views.BindingSelector
{
    /// <summary>
    /// Interaction logic for LocalVariableBindingSelectorView.xaml
    /// </summary>
    public partial class LocalVariableBindingSelectorView : UserControl
    {
        public LocalVariableBindingSelectorView()
        {
            InitializeComponent();
        }
    }
}
