namespace Bellero.Modules.DataLogging
{
    using Bellero.Core.PropertyInspector;

    /// <summary>
    /// The editor of a logging group's export path: the path as one value, which its control lets the user browse for.
    /// </summary>
    internal class LoggingGroupExportPathUiControlPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public LoggingGroupExportPathUiControlPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
        }
    }
}
