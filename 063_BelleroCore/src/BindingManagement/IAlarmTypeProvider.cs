using System.Collections.Generic;
using Domain.Core.AlarmManagement;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// A binding dialog result that also carries the alarm types picked in the dialog.
    /// </summary>
    public interface IAlarmTypeProvider
    {
        IList<AlarmType> SelectedAlarmTypes { get; }
    }
}
