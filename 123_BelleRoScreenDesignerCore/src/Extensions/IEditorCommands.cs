using System.Collections.Generic;
using System.Windows.Input;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// The extension that gives the screen editor its command bindings.
    /// </summary>
    public interface IEditorCommands : IEditorExtension
    {
        IList<CommandBinding> GetCommandBindings();
    }
}
