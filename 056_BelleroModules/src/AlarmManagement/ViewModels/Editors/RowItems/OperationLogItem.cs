/*
 * Grid row showing one boolean flag of an OperationLog. The flag is chosen by the property name
 * given to the constructor, and the row is labelled with a text looked up by localization key.
 */
using Bellero.Core.TabManagement;
using Domain.Core.AlarmManagement;
using Bellero.Core.Localization;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;

internal class OperationLogItem : GridViewItem<OperationLog>
{
    private readonly string _propertyName;

    /// <summary>
    /// Looked up again on every read from the fixed localization resource, using LocalizationKey.
    /// </summary>
    public string DisplayName =>
        LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization",
            LocalizationKey);

    internal OperationLogItem(
        OperationLog operationLog,
        string propertyName,
        string localizationKey) : base(operationLog)
    {
        LocalizationKey = localizationKey;
        _propertyName = propertyName;
    }

    /// <summary>
    /// Reads and writes the property named in _propertyName, not a property called Value.
    /// </summary>
    public bool Value
    {
        get => GetValueOrDefault(false, _propertyName);
        set => SetValue(value, _propertyName);
    }

    public bool IsEnabled => Model.Enabled;
    public string LocalizationKey { get; }

    /// <summary>
    /// Value can be edited only while the operation log is enabled. Every other property is always
    /// editable.
    /// </summary>
    protected override bool CanEditProperty(string propertyName) =>
        propertyName != nameof(Value) || IsEnabled;
}
