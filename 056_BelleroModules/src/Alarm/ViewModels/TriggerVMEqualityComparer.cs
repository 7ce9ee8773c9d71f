/*
 * Treats two trigger view models as equal when both have a non-null VariableName and the names are
 * equal. A non-trigger operand or a null name makes the pair unequal, even with itself. The hash
 * uses VariableName, and is 0 otherwise.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections;

    public class TriggerVMEqualityComparer : IEqualityComparer
    {
        public bool Equals(object x, object y)
        {
            var triggerViewModel1 = x as ITriggerViewModel;
            var triggerViewModel2 = y as ITriggerViewModel;

            if (triggerViewModel1 == null
                || triggerViewModel2 == null)
            {
                return false;
            }

            if (triggerViewModel1.VariableName == null
                || triggerViewModel2.VariableName == null)
            {
                return false;
            }

            // string.Equals compares case-sensitively, so "Tag1" and "tag1" are different
            // triggers.
            return triggerViewModel1.VariableName.Equals(triggerViewModel2.VariableName);
        }

        public int GetHashCode(object obj)
        {
            if (obj is ITriggerViewModel item
                && item.VariableName != null)
            {
                return item.VariableName.GetHashCode();
            }

            return 0;
        }
    }
}
