using Bellero.Core.PropertyInspector;

namespace Bellero.Core.Device.PropertyProviders
{
    /// <summary>
    /// What a device-address editor edits: the property of the common context, with an address of its own (the variable's
    /// until an edit or its owner sets another) and whether the address may be edited.
    /// </summary>
    public class DeviceAddressPropertyEditorItemContext : PropertyEditorItemContext
    {
        public DeviceAddressPropertyEditorItemContext(PropertyEditorItemContext context)
            : base(context.Name, context.FullName, context.Type, context.PropertyObjects)
        {
            PropertyDefinitions = context.PropertyDefinitions;
            Errors = context.Errors;
            LocalizationProvider = context.LocalizationProvider;
            CommitValueAsync = context.CommitValueAsync;
            PresentationType = context.PresentationType;
            Value = context.Value;
        }

        public new object Value { get; set; }

        public bool IsEditable { get; set; } = true;
    }
}
