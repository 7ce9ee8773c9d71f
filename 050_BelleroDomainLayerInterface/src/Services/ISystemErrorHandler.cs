using System;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Turns an exception thrown inside a service into the exception shown to the user.
    /// </summary>
    public interface ISystemErrorHandler
    {
        void HandleError(string errorCode, Exception ex, string simpleMessage, string detailMessage);
    }
}
