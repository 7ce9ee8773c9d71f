/*
 * Set to Nand are 0 to 6; Or is 7, Nor 8, Xor 9 despite declaration order.
 */
namespace Bellero.DomainLayer.Interface
{
    public enum WordClickTriggerOperation
    {
        Set,
        AddTo,
        SubTo,
        MulTo,
        DivTo,
        And,
        Nand,
        Nor = 8,
        Or = 7,
        Xor = 9
    }
}
