/*
 * Value type pairing an alarm record id with its level and variable name.
 */
namespace Bellero.DomainLayer.Interface.Helpers
{
    public struct AlarmRecordInfo
    {
        public int AlarmRecordId;

        public string AlarmRecordLevel;

        public string AlarmRecordVarName;
    }
}
