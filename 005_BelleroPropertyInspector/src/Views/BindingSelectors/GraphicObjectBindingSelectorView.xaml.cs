/*
 * Code-behind for a graphic object binding selector view: it loads the XAML and stops Return typed
 * into a text box or delayed text box from bubbling further.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.CommonControls.Texts;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for GraphicObjectBindingSelectorView.xaml
    /// </summary>
    public partial class GraphicObjectBindingSelectorView : IView, ISelectorView
    {
        public GraphicObjectBindingSelectorView()
        {
            InitializeComponent();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is TextBox || e.OriginalSource is DelayedTextBox)
                {
                    // Handling is set after the base call, so the view's own key logic still sees
                    // Return; only ancestors are cut off.
                    e.Handled = true;
                }
            }
        }
    }
}
