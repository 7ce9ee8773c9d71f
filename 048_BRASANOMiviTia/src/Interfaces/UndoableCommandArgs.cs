using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;

namespace BRASANO.MiviTia.Interfaces
{
    /// <summary>
    /// What the editor hands to <see cref="IScreenEditorViewModel.CreateUndoableCommand"/>: the kind of command
    /// (its class name, e.g. "CommonUpdatePropertyCommand") and the property change it records.
    /// </summary>
    public class UndoableCommandArgs
    {
        /// <summary>The name of the command class to build.</summary>
        public string Type { get; set; }

        /// <summary>The object whose property changes.</summary>
        public IPropertyObject PropertyObject { get; set; }

        /// <summary>The property that changes.</summary>
        public IProperty Property { get; set; }

        public object OldValue { get; set; }

        public object NewValue { get; set; }

        /// <summary>Where the focus goes back to when the command is undone or redone.</summary>
        public IScreenFocusManager ScreenFocusManager { get; set; }
    }
}
