/*
 * Code-behind for the explorer toolbar that only loads the XAML-defined content.
 */
using System.Windows.Controls;
using Bellero.Core;
using Microsoft.Xaml.Behaviors;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for ScreenDesignExplorerToolBarView.xaml
    /// </summary>
    public partial class ScreenDesignExplorerToolBarView : UserControl
    {
        public ScreenDesignExplorerToolBarView()
        {
            InitializeComponent();
        }
    }
}
