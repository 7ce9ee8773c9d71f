/*
 * Group id, name and record list; copies of this struct share one list.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Helpers
{
    public struct AlarmGroupInfo
    {
        public int AlarmGroupId;

        public string AlarmGroupName;

        public List<AlarmRecordInfo> AlarmRecordCollection;        
    }
}
