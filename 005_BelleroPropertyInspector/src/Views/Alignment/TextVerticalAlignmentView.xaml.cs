/*
 * Code-behind for the text vertical alignment view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.Alignment
{
    /// <summary>
    /// Interaction logic for TextVerticalAlignmentView.xaml
    /// </summary>
    public partial class TextVerticalAlignmentView : UserControl
    {
        public TextVerticalAlignmentView()
        {
            InitializeComponent();
        }
    }
}
