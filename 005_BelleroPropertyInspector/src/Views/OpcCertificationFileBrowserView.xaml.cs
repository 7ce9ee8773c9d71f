/*
 * Code-behind for a WPF user control that only calls InitializeComponent and adds no logic of its
 * own.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for OpcCertificationFileBrowserView.xaml
    /// </summary>
    public partial class OpcCertificationFileBrowserView : UserControl
    {
        public OpcCertificationFileBrowserView()
        {
            InitializeComponent();
        }
    }
}
