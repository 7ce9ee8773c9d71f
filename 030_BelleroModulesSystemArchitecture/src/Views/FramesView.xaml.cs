/*
 * Code-behind for the frames view, a plain user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.SystemArchitecture.Views
{
    /// <summary>
    /// Interaction logic for FramesView.xaml
    /// </summary>
    public partial class FramesView : UserControl
    {
        #region Constructor and Desctructor

        public FramesView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
