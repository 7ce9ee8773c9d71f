using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// INumericPad extends from IEditor<NumericPadModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<NumericPadModel> interface.
    /// NumericPadModel provides the model implementations for Numeric Pad.
    /// </summary>
    public interface INumericPad : IEditor<NumericPadModel>
    {
    }
}
