using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Bellero.Core
{
    /// <summary>Writes an edit still pending in the focused text box back to its source before the view changes.</summary>
    public static class PropertyChangeCommitHelper
    {
        public static void CommitChanges()
        {
            if (Keyboard.FocusedElement is TextBox textBox)
            {
                BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty)?.UpdateSource();
            }
        }
    }
}
