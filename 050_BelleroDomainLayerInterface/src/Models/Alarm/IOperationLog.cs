/*
 * Operation log: group identity plus data location, saved through GetBindingSaveDictionary.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IOperationLog : IDataModel, ICommonAlarmGroup, IDataLocation
    {
        IDictionary<string, object> GetBindingSaveDictionary();
    }
}
