using Bellero.Core.Device;
using Bellero.Core.Device.PropertyProviders;
using Bellero.Core.PropertyInspector;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.PropertyEditors
{
    /// <summary>
    /// The property inspector's editors of the variables module's objects (variables, data types, scan rates), which
    /// the duplicate wizards show too; a property without its own editor here gets the default editor of its kind.
    /// </summary>
    internal sealed class VariablePropertyEditorInfoProvider : PropertyEditorProvider, IVariablePropertyEditorProvider
    {
        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext) =>
            editorItemContext.FullName == PropertyNames.Variable.DeviceAddress && editorItemContext.PropertyObjects.Count > 0 && editorItemContext.PropertyObjects[0] is Variable
                ? CreateEditorInfo(new DeviceAddressPropertyEditorItem(new DeviceAddressPropertyEditorItemContext(editorItemContext)))
                : null;
    }
}
