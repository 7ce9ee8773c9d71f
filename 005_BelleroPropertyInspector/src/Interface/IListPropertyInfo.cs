/*
 * Contract for items that may sit in a list and can report another item's index.
 */
namespace Bellero.PropertyInspector.Interface
{
    public interface IListPropertyInfo
    {
        int IndexOf(IListPropertyInfo viewModel);
        bool IsListProperty { get; }
    }
}
