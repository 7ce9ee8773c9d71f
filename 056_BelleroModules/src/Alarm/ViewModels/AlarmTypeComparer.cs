/*
 * Orders values for the alarm type drop-down. Values that are not AlarmType sort before AlarmType
 * values, and two such values compare equal. AlarmType values are compared by their ToString text
 * with AlphanumericComparer.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections;

    using Bellero.Infrastructure.Comparers;

    /// <summary>
    /// Item comparer for AlarmType.
    /// To sort items in DropDownGridDatagrid.
    /// </summary>
    public class AlarmTypeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (!(x is DomainLayer.Interface.AlarmType biasClass1))
            {
                return y is DomainLayer.Interface.AlarmType ? -1 : 0;
            }

            if (!(y is DomainLayer.Interface.AlarmType biasClass2))
            {
                return 1;
            }

            // A null string on either side makes the pair compare equal.
            string val1 = biasClass1.ToString();

            if (val1 == null)
            {
                return 0;
            }

            string val2 = biasClass2.ToString();
            return val2 == null ? 0 : new AlphanumericComparer().Compare(val1, val2);
        }
    }
}
