using Bellero.Core.PropertyInspector;

namespace Bellero.Modules.Variables.PropertyEditors
{
    /// <summary>
    /// The property inspector's editors of the variables module's objects (variables, data types, scan rates), which
    /// the duplicate wizards show too; a property without its own editor here gets the default editor of its kind.
    /// </summary>
    internal sealed class VariablePropertyEditorInfoProvider : PropertyEditorProvider, IVariablePropertyEditorProvider
    {
    }
}
