/*
 * Code-behind for a control whose direction combo box reloads its preset list each time the
 * drop-down opens.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    using System;
    using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;

    /// <summary>
    /// Interaction logic for CopyDirectionView.xaml
    /// </summary>
    public partial class CopyDirectionView : UserControl
    {
        public CopyDirectionView()
        {
            InitializeComponent();
        }

        private void CopyDirectionPresetComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Clearing ItemsSource first makes the combo box rebuild its items even when the same
            // collection instance is assigned again.
            DirectionCombo.ItemsSource = null;
            DirectionCombo.ItemsSource = ObjectPositionInfo.DuplicateDirectionPresets;
        }
    }
}
