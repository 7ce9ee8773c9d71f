using System.Windows.Controls;

namespace Bellero.Main.Views
{
    /// <summary>
    /// The home entry of the start page (<see cref="ViewModels.HomeViewModel"/>).
    /// </summary>
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
