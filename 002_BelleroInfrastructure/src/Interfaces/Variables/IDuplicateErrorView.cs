namespace Bellero.Infrastructure.Interfaces.Variables
{
    /// <summary>
    /// The page of the duplicate wizard that lists its errors and warnings; the wizard resolves it
    /// from the container.
    /// </summary>
    public interface IDuplicateErrorView
    {
    }
}
