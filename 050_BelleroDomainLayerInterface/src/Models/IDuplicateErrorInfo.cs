/*
 * Collects duplicate errors as message and type pairs through AddItem; Validate returns a bool.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDuplicateErrorInfo
    {
        IList<IDuplicateErrorItemInfo> ErrorCollection { get; }

        void AddItem(string message, string errorType);

        bool Validate();
    }
}
