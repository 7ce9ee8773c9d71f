using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>The dialog that asks whether pasted objects keep the bindings of the variables it lists.</summary>
    public partial class CopyPasteBindingsView : UserControl
    {
        public CopyPasteBindingsView()
        {
            InitializeComponent();
        }
    }
}
