namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    using Bellero.Modules.SystemArchitecture.Helpers;

    /// <summary>
    ///     A view model whose view scrolls back to its start through the given behavior.
    /// </summary>
    public interface IScrollReset
    {
        void SetBehavior(ScrollRestBehavior scrollRestBehavior);
    }
}
