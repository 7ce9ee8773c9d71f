namespace Bellero.Modules.Alarm.ViewModels
{
    using System;
    using System.Collections;

    /// <summary>
    /// Item comparer for string.
    /// To sort items in Grouping datagrid.
    /// </summary>
    public class AlarmGroupComparer : IComparer
    {
        /// <summary>
        /// Orders strings ordinally, with null, empty and non-string values sorting first and equal
        /// to each other.
        /// </summary>
        public int Compare(object x, object y)
        {
            var val1 = x as string;
            var val2 = y as string;

            if (string.IsNullOrEmpty(val1))
            {
                return string.IsNullOrEmpty(val2) ? 0 : -1;
            }

            return string.IsNullOrEmpty(val2) ? 1 : string.Compare(val1, val2, StringComparison.Ordinal);
        }
    }
}
