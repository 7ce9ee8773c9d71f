using System.Windows.Data;
using Bellero.Core.PropertyInspector;

namespace Bellero.Core
{
    /// <summary>
    /// A binding of a variable's value in an editor: an edit is handed on once typing has paused for
    /// <see cref="GetDelay"/> milliseconds.
    /// </summary>
    public class VariableValueBinding : Binding
    {
        public VariableValueBinding(string path)
            : base(path)
        {
            Delay = GetDelay();
        }

        /// <summary>Milliseconds the binding waits after the last keystroke; an editor's binding delay unless overridden.</summary>
        protected virtual int GetDelay()
        {
            return PropertyEditorItem.BindingDelay;
        }
    }
}
