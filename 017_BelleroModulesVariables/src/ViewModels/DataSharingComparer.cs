/*
 * Orders objects for a non-generic sort. Anything that is not a DataSharing value sorts before a
 * DataSharing value. Two DataSharing values compare by the ordinal order of their enum member
 * names.
 */
using System.Collections;

using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DataSharingComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (!(x is DataSharing))
            {
                // Two objects that are not DataSharing, including two nulls, count as equal.
                if (!(y is DataSharing))
                {
                    return 0;
                }

                return -1;
            }

            if (!(y is DataSharing))
            {
                return 1;
            }

            return string.Compare(
                System.Enum.GetName(typeof(DataSharing), x), 
                System.Enum.GetName(typeof(DataSharing), y), 
                System.StringComparison.Ordinal);
        }
    }
}
