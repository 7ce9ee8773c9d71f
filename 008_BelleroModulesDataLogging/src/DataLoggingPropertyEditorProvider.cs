/*
 * Supplies a custom property editor for a single presentation type. When the inspected item's
 * PresentationType is LoggingGroupExportPathUiControl, it wraps the context in a
 * LoggingGroupExportPathUiControlPropertyEditorItem; for every other type it returns null.
 */
namespace Bellero.Modules.DataLogging
{
    using Bellero.Core;
    using Bellero.Core.PropertyInspector;

    class DataLoggingPropertyEditorProvider : PropertyEditorProvider
    {
        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            if (editorItemContext == null)
            {
                throw new System.ArgumentNullException("editorItemContext");
            }

            PropertyEditorInfo propertyEditorInfo;
            if (editorItemContext.PresentationType == "LoggingGroupExportPathUiControl")
            {
                // return a special editor for the logging group export path
                propertyEditorInfo = this.CreateEditorInfo(
                    new LoggingGroupExportPathUiControlPropertyEditorItem(editorItemContext), null);
            }
            else
            {
                // No editor is built for any other presentation type, and the comparison is an
                // exact, case-sensitive string match.
                propertyEditorInfo = null;
            }
            return propertyEditorInfo;
        }
    }
}
