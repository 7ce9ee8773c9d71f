/*
 * Code-behind for an events view; it adds no behaviour beyond loading the XAML content in its
 * constructor.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for EventsView.xaml
    /// </summary>
    public partial class EventsView : UserControl
    {
        #region -- Constructors

        public EventsView()
        {
            InitializeComponent();
        }

        #endregion
    }

    
}
