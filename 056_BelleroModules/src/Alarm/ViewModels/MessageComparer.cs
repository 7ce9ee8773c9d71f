/*
 * Sorts message view models. Objects that are not IMessageViewModel sort first and tie with each
 * other. Direct messages come next, compared on DirectMessage with AlphanumericComparer. Messages
 * that use the string table sort last and are ordered by their numeric MessageIndex through
 * CompareByIndex.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections;
    using Bellero.Infrastructure.Comparers;

    public class MessageComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if(!(x is IMessageViewModel xMessageViewModel))
            {
                if (!(y is IMessageViewModel yMessageViewModel))
                {
                    return 0;
                }

                return -1;
            }

            if (!(y is IMessageViewModel yMsgViewModel))
            {
                return 1;
            }

            // When both items use the string table they compare by index. When only x uses it, x
            // sorts after y, which keeps string-table messages behind direct messages.
            if (xMessageViewModel.UseStringTable)
            {
                if (yMsgViewModel.UseStringTable)
                {
                    return CompareByIndex(xMessageViewModel, yMsgViewModel);
                }
                
                return 1;
            } 
            
            // Here x is a direct message. A string-table y therefore sorts after x.
            if (yMsgViewModel.UseStringTable)
            {
                return -1;
            }

            // A new AlphanumericComparer is created on each comparison.
            return new AlphanumericComparer().Compare(xMessageViewModel.DirectMessage, yMsgViewModel.DirectMessage);
        }

        /// <summary>
        /// An index that does not parse counts as 0. Indexes compare in ascending order, so a smaller
        /// index sorts first: indexes 3 and 7 put 3 before 7.
        /// </summary>
        private static int CompareByIndex(IMessageViewModel a, IMessageViewModel b)
        {
            if (!int.TryParse(a.MessageIndex, out var first))
            {
                first = 0;
            }

            if (!int.TryParse(b.MessageIndex, out var second))
            {
                second = 0;
            }

            return first.CompareTo(second);
        }
    }
}
