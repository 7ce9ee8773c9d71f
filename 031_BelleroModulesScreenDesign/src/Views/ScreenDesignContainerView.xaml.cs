/*
 * Code-behind for the screen design container: a preview drop on the view reactivates its
 * ScreenDesignContainerViewModel with that view model's own store info, and does nothing under any
 * other data context.
 */
using System.Windows;
using Bellero.Core.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;

namespace Bellero.Modules.ScreenDesign.Views
{
    using Bellero.Core.TabManagement;

    /// <summary>
    /// Interaction logic for ScreenDesignContainerView.xaml
    /// </summary>
    public partial class ScreenDesignContainerView : ScreenSpecificView
    {
        public ScreenDesignContainerView()
        {
            InitializeComponent();
        }

        private void ScreenDesignContainerView_OnPreviewDrop(object sender, DragEventArgs e)
        {
            if (this.DataContext is ScreenDesignContainerViewModel test)
            {
                test.Activate(test.StoreInfo);
            }
        }
    }
}
