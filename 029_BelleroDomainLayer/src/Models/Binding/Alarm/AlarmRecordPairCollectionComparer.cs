using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Binding;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    public class AlarmRecordPairCollectionComparer : IEqualityComparer<AlarmRecordBindingSourceKeyValuePair>
    {
        public bool Equals(AlarmRecordBindingSourceKeyValuePair x, AlarmRecordBindingSourceKeyValuePair y)
        {
            // Two nulls never compare equal, so a null entry is never seen as a duplicate of
            // another null.
            return ( x != null       && y != null  &&
                     x.AlarmGroupId == y.AlarmGroupId &&
                     x.AlarmGroupName == y.AlarmGroupName &&
                     x.VariableName  == y.VariableName  &&
                     x.Name == y.Name &&
                     x.AlarmType == y.AlarmType
                    );
        }
 
        public int GetHashCode(AlarmRecordBindingSourceKeyValuePair obj)
        {
            // Id is not compared in Equals, so it is left out of the hash; pairs that match by
            // name share a bucket even when their Id differs.
            int hashcode = obj.AlarmGroupId;
            if (obj.AlarmGroupName != null) {
                hashcode ^= obj.AlarmGroupName.GetHashCode();
            }
            if (obj.VariableName != null) {
                hashcode ^= obj.VariableName.GetHashCode();
            }
            if (obj.AlarmType != null) {
                hashcode ^= obj.AlarmType.GetHashCode();
            }
            return  hashcode;
        }
    }
}
