/*
 * Hosts the block editor control, adds the editor's command bindings to this view, and passes key
 * presses made with Control held to the editor's zoom handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Core.Controls;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using JaldeMex.BrandIdentity.Controls;

namespace Bellero.Modules.ScreenDesign.Scripting.Views
{
    /// <summary>
    /// Interaction logic for BlockEditorView.xaml
    /// </summary>
    public partial class BlockEditorView : ScreenSpecificView
    {
        public BlockEditorView()
        {
            InitializeComponent();
            KeyDown += BlockEditorView_KeyDown;
            // Registers the editor's commands on this view as well, so they are bound here too.
            CommandBindings.AddRange(BlockEditor.CommandBindings);
        }

        private void BlockEditorView_KeyDown(object sender, KeyEventArgs e)
        {
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // Keys without Control are not handled here and are not marked handled.
                return;
            }

            ApplyZoomFromKeyBoard(e);
        }

        private void ApplyZoomFromKeyBoard(KeyEventArgs e)
        {
            BlockEditor.HandleZoomFromKeyBoard(e);
        }
    }
}
