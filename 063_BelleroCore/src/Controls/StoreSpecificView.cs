using Bellero.Core.TabManagement;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Core.Controls
{
    /// <summary>
    /// A view of the data of one store (the project or a document). When the user works in it, its view model, if it is
    /// an editor, becomes the application's current editor, so undo, redo and the clipboard act on its store.
    /// </summary>
    public class StoreSpecificView : UserControl
    {
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (DataContext is IEditable editable)
            {
                AppContextProvider.CurrentContext?.SetCurrentEditor(editable);
            }
        }
    }
}
