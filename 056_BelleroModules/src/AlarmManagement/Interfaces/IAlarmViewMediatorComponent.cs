using Bellero.Modules.AlarmManagement.Helpers;

namespace Bellero.Modules.AlarmManagement.Interfaces
{
    /// <summary>An alarm view that takes part in the messages of <see cref="AlarmViewMediator"/>.</summary>
    public interface IAlarmViewMediatorComponent
    {
        void MessageFromMediator(AlarmMediatorMessage message);
    }
}
