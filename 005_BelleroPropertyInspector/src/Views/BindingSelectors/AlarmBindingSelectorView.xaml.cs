/*
 * Code-behind for an alarm binding selector view: it loads the XAML content and swallows the
 * Return key when it was pressed inside a plain or delayed text box.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for AlarmBindingSelectorView.xaml
    /// </summary>
    public partial class AlarmBindingSelectorView : IView, ISelectorView
    {
        public AlarmBindingSelectorView()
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
                    // The base handler has already run. Marking the event handled stops Return
                    // from reaching handlers further up the element tree; Return pressed elsewhere
                    // passes on unchanged.
                    e.Handled = true;
                }
            }
        }
    }
}
