/*
 * Index numbering choices: counting from zero or from one.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    public enum AddressingMode
    {
        ZeroBased,
        OneBased
    }
}
