namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>The dialog view of a new screen or content (<see cref="ViewModels.NewPanelViewModel"/>): its number, folder and layout.</summary>
    public partial class NewPanelDialog
    {
        public NewPanelDialog()
        {
            InitializeComponent();
        }
    }
}
