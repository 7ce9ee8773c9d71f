using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public partial class DeviceConditionExecutor
    {
        /// <summary>
        /// The value a driver's or an equipment's rules test: the data of a plain or an enum property; any other
        /// participant yields null, which the caller treats as "nothing to evaluate".
        /// </summary>
        private object GetConditionData(IConditionParticipant conditionDeterminer)
        {
            object conditionDeterminerData = null;

            if (conditionDeterminer is PropertyViewModel)
            {
                conditionDeterminerData = (conditionDeterminer as PropertyViewModel).Data;
            }
            else if (conditionDeterminer is EnumPropertyViewModel)
            {
                conditionDeterminerData = (conditionDeterminer as EnumPropertyViewModel).Data;
            }

            return conditionDeterminerData;
        }
    }
}
