/*
 * Editor-side pair of calls to create or clear a numeric pad layout.
 */
using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    public interface INumericPadLayoutCustomization
    {
        void ClearNumericPadLayout();
        void CreateNumericPadLayout();
    }
}
