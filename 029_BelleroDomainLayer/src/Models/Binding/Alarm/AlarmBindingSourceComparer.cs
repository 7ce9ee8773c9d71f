/*
 * Provides the value equality that lets separately built keys find the same dictionary entry. One
 * comparer matches record keys on all four of their fields. The other matches group keys on Id
 * alone, except that two keys whose Ids are both -1 match on Name, so a group known only by its
 * name can still serve as a key.
 */
namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    #region Using Directives

    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Services.Binding;

    #endregion

    internal class AlarmBindingSourceComparer : IEqualityComparer<AlarmRecordBindingSourceKeyValuePair>
    {
        public bool Equals(AlarmRecordBindingSourceKeyValuePair x, AlarmRecordBindingSourceKeyValuePair y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null))
            {
                return false;
            }

            if (ReferenceEquals(y, null))
            {
                return false;
            }

            // The exact runtime type check means an instance of a derived type never equals a base
            // instance, even when every field matches.
            if (x.GetType() != y.GetType())
            {
                return false;
            }

            // String == is ordinal and case-sensitive, and two null names count as equal, which
            // agrees with the null-to-0 hashing below.
            return x.Id == y.Id && x.AlarmGroupId == y.AlarmGroupId && x.AlarmGroupName == y.AlarmGroupName
                   && x.Name == y.Name;
        }

        public int GetHashCode(AlarmRecordBindingSourceKeyValuePair obj)
        {
            unchecked
            {
                // XOR keeps the hash consistent with Equals because every hashed field is also
                // compared there. XOR ignores order, so Id 4 with AlarmGroupId 7 hashes like Id 7
                // with AlarmGroupId 4; that only costs a collision, not a wrong match.
                int result = obj.Id;
                result = result ^ (obj.Name != null ? obj.Name.GetHashCode() : 0);
                result = result ^ obj.AlarmGroupId;
                result = result ^ (obj.AlarmGroupName != null ? obj.AlarmGroupName.GetHashCode() : 0);
                return result;
            }
        }
    }

    internal class AlarmBindingSourceKeyComparer : IEqualityComparer<BindingSourceKeyValuePair>
    {
        public bool Equals(BindingSourceKeyValuePair x, BindingSourceKeyValuePair y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null))
            {
                return false;
            }

            if (ReferenceEquals(y, null))
            {
                return false;
            }

            if (x.GetType() != y.GetType())
            {
                return false;
            }

            // A key with Id -1 and a key with a real Id fall through to the Id test and are never
            // equal; only two -1 keys are told apart by name.
            if (x.Id == -1 && y.Id == -1)
            {
                return string.Equals(x.Name, y.Name);
            }

            return x.Id == y.Id;
        }

        public int GetHashCode(BindingSourceKeyValuePair obj)
        {
            unchecked
            {
                // The name is mixed in only for Id -1, as Equals compares names only then, so keys
                // that are equal always hash alike.
                int result = obj.Id;
                result = (result * 397) ^ (obj.Id == -1 && obj.Name != null ? obj.Name.GetHashCode() : 0);
                return result;
            }
        }
    }
}
