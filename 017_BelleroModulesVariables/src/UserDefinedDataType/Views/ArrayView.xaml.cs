/*
 * Code-behind for the array editing view. It builds the control from its XAML and passes data-grid
 * cell events to MouseActionUtility.DataGridCell_MouseLeave, both when the mouse leaves a cell and
 * when Tab is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.ViewModels;
using Bellero.Infrastructure.Defines;

namespace Bellero.Modules.Variables.UserDefinedDataType.Views
{
    /// <summary>
    /// Interaction logic for ArrayView.xaml
    /// </summary>
    public partial class ArrayView : UserControl
    {
        #region Constructors and Destructors

        public ArrayView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        //Cell should exit edit mode on a Tab key press without Shift.
        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The check passes for any modifier state except exactly Shift, so plain Tab and
            // Ctrl+Tab end editing while Shift+Tab does not.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                if(e.KeyboardDevice.IsKeyDown(Key.Tab))
                    MouseActionUtility.DataGridCell_MouseLeave(sender, e);
            }
        }

        #endregion
    }
}
