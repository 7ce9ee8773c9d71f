namespace Bellero.SelectionService.Interfaces
{
    /// <summary>
    /// Selects an object of the project in the designer's editors, as the cross-reference popup
    /// does when the user goes to a reference.
    /// </summary>
    public interface ISelectionService
    {
        void Select(object item);
    }
}
