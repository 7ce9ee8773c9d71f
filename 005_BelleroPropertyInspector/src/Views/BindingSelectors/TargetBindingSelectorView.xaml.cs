/*
 * Code-behind for a target binding selector view: it loads the XAML and swallows Return pressed
 * inside a text box or delayed text box, so the key goes no further up the tree.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for TargetBindingSelectorView.xaml
    /// </summary>
    public partial class TargetBindingSelectorView : IView, ISelectorView
    {
        public TargetBindingSelectorView()
        {
            InitializeComponent();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is TextBox || e.OriginalSource is CommonControls.Texts.DelayedTextBox)
                {
                    // Return from any other source, or any other key, stays unhandled and keeps
                    // bubbling.
                    e.Handled = true;
                }
            }
        }
    }
}
