namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The main view model that docks the views of the screen controllers.
    /// </summary>
    public interface IMainViewModel
    {
    }
}
