/*
 * Declares what an alarm message view model exposes: a string-table switch, direct and indirect
 * message text, a message index and OnPropertiesChanged.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    public interface IMessageViewModel
    {
        bool UseStringTable { get; set; }        
        string MessageIndex { get; }
        string DirectMessage { get; set; }
        string IndirectMessage { get; set; }
        bool EnableStringTable { get; }

        void OnPropertiesChanged();
    }
}
