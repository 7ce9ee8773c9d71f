/*
 * Code-behind for the object horizontal alignment view; the constructor only loads its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.Alignment
{
    /// <summary>
    /// Interaction logic for ObjectHorizontalAlignment.xaml
    /// </summary>
    public partial class ObjectHorizontalAlignment : UserControl
    {
        public ObjectHorizontalAlignment()
        {
            InitializeComponent();
        }
    }
}
