/*
 * Code-behind for the text horizontal alignment view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.Alignment
{
    /// <summary>
    /// Interaction logic for TextHorizontalAlignmentView.xaml
    /// </summary>
    public partial class TextHorizontalAlignmentView : UserControl
    {
        public TextHorizontalAlignmentView()
        {
            InitializeComponent();
        }
    }
}
