/*
 * Presents one logging record as a grid row. VariableName is read and written through the base
 * value store, with binding values shown as their binding text. Source, DeviceAddress and Comments
 * are read straight from the record by GetValueOverride. Their setters discard what is assigned.
 */
using Bellero.Core.TabManagement;
using Domain.Core.DataLoggingManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.DataLogging.ViewModels.Editors.RowItems;
public class LoggingRecordItem : GridViewItem<LoggingRecord>
{
    public LoggingRecordItem(LoggingRecord loggingRecord)
            : base(loggingRecord)
    {
    }

    public object VariableName
    {
        get
        {
            // A BindingValue is shown by its BindingText. Any other value, including null, is
            // returned as it is.
            object variableName = GetValue(nameof(VariableName));
            return variableName is BindingValue bindingValue
                ? bindingValue.BindingText
                : variableName;
        }
        set
        {
            SetValue(value, nameof(VariableName));
        }
    }

    public string Source
    {
        // Falls back to an empty string when no value is found; the same holds for DeviceAddress
        // and Comments.
        get => GetValueOrDefault(string.Empty, nameof(Source));
        set
        {
        }
    }

    public string DeviceAddress
    {
        get => GetValueOrDefault(string.Empty, nameof(DeviceAddress));
        set
        {
        }
    }

    public string Comments
    {
        get => GetValueOrDefault(string.Empty, nameof(Comments));
        set
        {
        }
    }

    /// <summary>
    /// Only Source, DeviceAddress and Comments are answered from the record here. Every other name,
    /// including VariableName, goes to the base lookup.
    /// </summary>
    protected override object GetValueOverride(string propertyFullName)
    {
        LoggingRecord loggingRecord = (LoggingRecord)PropertyObject;
        return propertyFullName switch
        {
            nameof(Source) => loggingRecord.Source,
            nameof(DeviceAddress) => loggingRecord.DeviceAddress,
            nameof(Comments) => loggingRecord.Comments,
            _ => base.GetValueOverride(propertyFullName),
        };
    }
}
