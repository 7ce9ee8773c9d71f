/*
 * Code-behind for an expression editor view that only loads its XAML; its extra behaviour is the
 * set of view interfaces it declares.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for ExpressionEditorView.xaml
    /// </summary>
    public partial class ExpressionEditorView : IView, IExpressionView
    {
        public ExpressionEditorView()
        {
            InitializeComponent();
        }
    }
}
