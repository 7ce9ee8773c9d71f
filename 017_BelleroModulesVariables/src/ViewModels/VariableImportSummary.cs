/*
 * One row of the import summary list: the message type used by the view model's filter, plus a
 * title and message fixed at construction.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableImportSummary
    {
        public VariableImportSummary(VariableImportMessageViewModel.ImportMessageTypes type, string title, string message)
        {
            this.Type = type;
            this.Title = title;
            this.Message = message;
        }

        public VariableImportMessageViewModel.ImportMessageTypes Type { get; set; }

        public string Title { get; }

        public string Message { get; }
    }
}
