using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IGauge extends from IEditor<GaugeModel> design interface class.
    /// Provides editor functionalites for Gauge.
    /// </summary>
    public interface IGauge : IEditor<GaugeModel>
    {
        #region Function

        /// <summary>
        /// Method to clear all unwanted properties based on dependencies with initial change
        /// </summary>
        /// <param name="enable">bool</param>
        /// <param name="propName">string</param>
        void PropertyChangingViaService(bool enable, string propName);

        #endregion
    }
}
