using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// Numeric pad layout model that can build its layout or clear it.
    /// </summary>
    public interface INumericPadLayoutCustomizationModel : IModel
    {
        void ClearNumericPadLayout();

        void CreateNumericPadLayout();
    }
}
