/*
 * Sorts variable names so that array elements come after their plain base name and in numeric
 * index order. Compare splits each name at its first '[' with GetParentName and compares the base
 * names ordinally. Only for two elements of the same array does it compare the indices from
 * GetArrayNumber.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Collections;
    using System.Globalization;


    public class NameComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var name1 = x as string;
            var name2 = y as string;

            // Non-string or empty arguments count as empty and sort first.
            if (string.IsNullOrEmpty(name1))
            {
                if (string.IsNullOrEmpty(name2))
                {
                    return 0;
                }

                return -1;
            }

            if (string.IsNullOrEmpty(name2))
            {
                return 1;
            }

            var name1parent = GetParentName(name1);
            var name2parent = GetParentName(name2);
            var retval = string.Compare(string.IsNullOrEmpty(name1parent) ? name1 : name1parent, string.IsNullOrEmpty(name2parent) ? name2 : name2parent, StringComparison.Ordinal);
            if (retval != 0)
            {
                return retval;
            }

            if (!string.IsNullOrEmpty(name1parent) && !string.IsNullOrEmpty(name2parent))
            {
                var number1array = this.GetArrayNumber(name1);
                var number2array = this.GetArrayNumber(name2);
                // Example: Arr[2] against Arr[10] gives 2 - 10 = -8, so Arr[2] comes first, unlike
                // plain ordinal text order.
                return number1array - number2array;
            }

            // Same base, but only one name is indexed, for example Arr[0] against Arr: the plain
            // name sorts first.
            if (!string.IsNullOrEmpty(name1parent))
            {
                return 1;
            }

            if (!string.IsNullOrEmpty(name2parent))
            {
                return -1;
            }

            return 0;
        }

        private int GetArrayNumber(string Name)
        {
            int retVal = 0;
            int ndxa = Name.IndexOf("[", StringComparison.OrdinalIgnoreCase);
            int ndxe = Name.IndexOf("]", StringComparison.OrdinalIgnoreCase);
            if (ndxa > 0 && ndxe > ndxa)
            {
                // Reads the number between the first '[' and the first ']'; non-numeric text there
                // makes int.Parse throw.
                retVal = int.Parse(Name.Substring(ndxa + 1, ndxe - ndxa - 1), CultureInfo.InvariantCulture);
            }

            return retVal;
        }

        private string GetParentName(string Name)
        {
            string retVal = "";
            int ndx = Name.IndexOf("[", StringComparison.OrdinalIgnoreCase);
            if (ndx > 0)
            {
                retVal = Name.Substring(0, ndx);
            }

            return retVal;
        }
    }
}
