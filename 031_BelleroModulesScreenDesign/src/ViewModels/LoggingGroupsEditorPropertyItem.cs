/*
 * Editor item that shows a data logging binding as plain text. Reading strips the "$DataLogging."
 * prefix from a BindingValue's or BindingInfo's text; writing adds the prefix back and stores a
 * one-time extension-value binding. Data-bound editing, the marker and reset-to-constant are
 * turned off.
 */
using System;
using Bellero.Core.PropertyInspector;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class LoggingGroupsEditorPropertyItem : SingleValuePropertyEditorItem
    {
        public static readonly string DataLoggingIdentifier = "$DataLogging.";

        public LoggingGroupsEditorPropertyItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
        {
            DataBoundBehavior = DataBoundBehavior.DisabledNotImplemented;
        }

        public override bool IsMarkerVisible => false; 

        public override bool CanShowResetToConstant => false;

        public override string? BindingText
        {
            get
            {
                string? bindingText =
                    (Value as BindingValue)?.BindingText ??
                    (Value as BindingInfo)?.BindingText;
                
                // Example: "$DataLogging.Group1" reads as "Group1". The prefix match is ordinal
                // and case-sensitive. Any other text, or a value that is not a binding, reads as
                // null.
                if (bindingText?.StartsWith(DataLoggingIdentifier, StringComparison.Ordinal) != true)
                {
                    // Don't recognize this binding.
                    return null;
                }

                return bindingText.Substring(DataLoggingIdentifier.Length);
            }
            set
            {
                // Null or empty input clears the value instead of storing a binding that holds
                // only the prefix.
                if (string.IsNullOrEmpty(value))
                {
                    Value = null;
                    return;
                }

                // Example: "Group1" is stored as "$DataLogging.Group1".
                Value = new BindingValue
                {
                    BindingMode = BindingMode.OneTime,
                    BindingText = DataLoggingIdentifier + value,
                    BindingType = BindingType.ExtensionValue,
                };
            }
        }
    }
}
