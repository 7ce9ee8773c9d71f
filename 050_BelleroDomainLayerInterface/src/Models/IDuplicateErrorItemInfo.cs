/*
 * One duplicate-error entry: its message text and its error type.
 */
namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDuplicateErrorItemInfo
    {
        string ErrorInfo { get; set; }

        string ErrorType { get; set; }
    }
}
