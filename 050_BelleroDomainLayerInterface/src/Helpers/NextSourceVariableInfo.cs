/*
 * Pairs a next source parent string with an existence flag, as two public fields.
 */
namespace Bellero.DomainLayer.Interface.Helpers
{
    public class NextSourceVariableInfo
    {
        public string NextSourceParent;
        public bool IsExist;
    }
}
