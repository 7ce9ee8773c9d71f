/*
 * Variable attributes: value, max, min, initial value and quality, numbered 0 to 4.
 */
namespace Bellero.DomainLayer.Interface
{
    public enum VariableProperties
    {
        Value,
        Max,
        Min,
        InitialValue,
        Quality
    }
}
