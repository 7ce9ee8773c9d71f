/*
 * Prism event whose payload is a PasswordWarning object.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class PasswordWarningDialogViewEvent : PubSubEvent<PasswordWarning>
    {
    }
}
