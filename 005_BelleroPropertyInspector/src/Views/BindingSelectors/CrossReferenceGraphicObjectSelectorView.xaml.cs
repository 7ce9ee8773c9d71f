/*
 * Code-behind for a cross-reference graphic object selector view: it loads the XAML and keeps
 * Return pressed in a text box or delayed text box from propagating past this view.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.CommonControls.Texts;
using Bellero.CommonControls.UpDowns;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for CrossReferenceGraphicObjectSelectorView.xaml
    /// </summary>
    public partial class CrossReferenceGraphicObjectSelectorView : ISelectorView, IView
	{
        public CrossReferenceGraphicObjectSelectorView()
        {
            InitializeComponent();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                // Only Return whose original source is one of these two text box types is
                // swallowed; other controls still receive Return normally, and base handling
                // always runs first.
                if (e.OriginalSource is TextBox || e.OriginalSource is DelayedTextBox)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
