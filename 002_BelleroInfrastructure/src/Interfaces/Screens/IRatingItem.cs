/*
 * A read-only named item that also reports whether it is primary.
 */
namespace Bellero.Infrastructure.Interfaces.Screens
{
    public interface IRatingItem
    {
        #region Properties

        bool IsPrimary { get; }

        string Name { get; }

        #endregion
    }
}
