using Bellero.Core.Controls;

namespace Bellero.Modules.SystemArchitecture.Views
{
    public partial class AccessoryEditorView : BaseGridView
    {
        /// <summary>
        /// Holds no logic beyond loading its XAML; behavior comes from the bound view model.
        /// </summary>
        public AccessoryEditorView()
        {
            this.InitializeComponent();
        }
    }
}
