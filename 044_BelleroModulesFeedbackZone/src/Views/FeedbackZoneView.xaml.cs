using Bellero.Core.Controls;

namespace Bellero.Modules.FeedbackZone.Views
{
    /// <summary>
    /// Interaction logic for FeedbackZoneView.xaml
    /// </summary>
    public partial class FeedbackZoneView : BaseGridView
    {
        /// <summary>
        /// All behaviour is declared in the XAML and the view model.
        /// </summary>
        public FeedbackZoneView()
        {
            InitializeComponent();
        }
    }
}
