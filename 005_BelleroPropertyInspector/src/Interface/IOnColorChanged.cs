/*
 * Contract for objects notified with the ColorElement whose color changed.
 */
using Bellero.CommonControls;

namespace Bellero.PropertyInspector.Interface
{
    public interface IOnColorChanged
    {
        void OnColorChanged(ColorElement colorElement);
    }
}
