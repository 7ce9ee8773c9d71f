/*
 * Contract for a view that can be asked to take focus.
 */
namespace Bellero.CommonControls.Interfaces
{
    public interface IFocusableView
    {
        void Focus();
    }
}
