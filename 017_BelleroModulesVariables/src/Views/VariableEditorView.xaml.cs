/*
 * Code-behind for the main variable editor grid view; it only loads its XAML markup and has no
 * logic of its own.
 */
using System.Windows.Controls;
using Bellero.Core.Controls;
using Bellero.Modules.Variables.ViewModels;
using Bellero.UI.Shared.Common;
using Bellero.Core;
using Bellero.Core.ApplicationServices;

namespace Bellero.Modules.Variables.Views
{
    public partial class VariableEditorView : BaseGridView
    {
        public VariableEditorView() => InitializeComponent();
    }
}
