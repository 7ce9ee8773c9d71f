/*
 * Adds a global view as an object but removes one only by a string key, which IGlobalView exposes
 * as ViewKey.
 */
#region Using Directives

using Bellero.Infrastructure.Interfaces.GlobalView;

#endregion

namespace Bellero.Infrastructure.Interfaces.Services
{
    public interface IGlobalViewsCollectionService
    {
        #region Methods

        void AddView(IGlobalView view);

        void RemoveView(string viewKey);

        #endregion
    }
}
