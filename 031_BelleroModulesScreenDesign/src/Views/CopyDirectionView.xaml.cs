/*
 * Code-behind for the copy direction view: it initializes the XAML and rebinds the direction combo
 * box to the current duplicate direction presets each time its drop-down opens.
 */
using System;
using System.Windows.Controls;

using Bellero.Modules.ScreenDesign.ViewModels;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for CopyDirectionView.xaml
    /// </summary>
    public partial class CopyDirectionView : UserControl
    {
        public CopyDirectionView()
        {
            this.InitializeComponent();
        }

        // ReSharper disable once CyclomaticComplexity
        private void CopyDirectionPresetComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Clearing ItemsSource first makes the combo box rebuild its items even when the same
            // collection instance is assigned again.
            this.DirectionCombo.ItemsSource = null;
            this.DirectionCombo.ItemsSource = ObjectPositionInfo.DuplicateDirectionPresets;
        }
    }
}
