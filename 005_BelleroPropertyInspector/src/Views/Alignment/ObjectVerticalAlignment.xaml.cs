/*
 * Code-behind for the object vertical alignment view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.Alignment
{
    /// <summary>
    /// Interaction logic for ObjectVerticalAlignment.xaml
    /// </summary>
    public partial class ObjectVerticalAlignment : UserControl
    {
        public ObjectVerticalAlignment()
        {
            InitializeComponent();
        }
    }
}
