/*
 * Code-behind of the variable container view; its constructor loads the XAML layout.
 */
using Bellero.Core.Controls;
namespace Bellero.Modules.Variables.Views
{
    public partial class VariableContainerView : StoreSpecificView
    {
        public VariableContainerView()
        {
            InitializeComponent();
        }
    }
}
