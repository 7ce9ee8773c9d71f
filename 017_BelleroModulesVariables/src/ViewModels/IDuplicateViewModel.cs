namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// The view model of the older duplicate dialog's first page (how many copies, which bindings step along).
    /// </summary>
    public interface IDuplicateViewModel
    {
    }
}
