using Bellero.Infrastructure.Defines;

namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// What a message dialog shows: window title, header line, the detail text and the kind of
    /// message.
    /// </summary>
    public interface IMessageDialogViewModel
    {
        string DetailMessage { get; set; }

        string Header { get; set; }

        string Title { get; set; }

        MessageType Type { get; set; }
    }
}
