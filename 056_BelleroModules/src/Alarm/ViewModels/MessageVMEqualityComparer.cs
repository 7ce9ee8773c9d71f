/*
 * Treats two message view models as equal when their DirectMessage values are equal. Any operand
 * that is not a message makes the pair unequal, even two nulls. The hash comes from DirectMessage,
 * so items that are equal hash alike; non-messages hash to 0.
 */
using System.Collections;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class MessageVMEqualityComparer : IEqualityComparer
    {
        public bool Equals(object x, object y)
        {
            var messageViewModel1 = x as IMessageViewModel;
            var messageViewModel2 = y as IMessageViewModel;

            if (messageViewModel1 == null || messageViewModel2 == null)
            {
                return false;
            }

            return messageViewModel1.DirectMessage.Equals(messageViewModel2.DirectMessage);
        }

        public int GetHashCode(object obj)
        {
            if (obj is IMessageViewModel item)
            {
                return item.DirectMessage.GetHashCode();
            }

            return 0;
        }
    }
}
