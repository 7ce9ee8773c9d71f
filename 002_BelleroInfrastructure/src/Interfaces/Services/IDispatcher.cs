/*
 * Runs an Action through Invoke or InvokeAsync. InvokeAsync returns void, so a caller cannot await
 * it or learn when the action has finished.
 */
#region Using Directives

using System;

#endregion

namespace Bellero.Infrastructure.Interfaces.Services
{
    public interface IDispatcher
    {
        #region Methods

        void Invoke(Action action);

        void InvokeAsync(Action action);

        #endregion Methods
    }
}
