using System;

namespace Domain.Core.Common
{
    /// <summary>The object a service was asked for is not (or no longer) in the project.</summary>
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string message)
            : base(message)
        {
        }
    }
}
