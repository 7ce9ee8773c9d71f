/*
 * Immutable pairing of a view composition key with identifiers of its child objects. The children
 * sequence is stored as passed, not copied or enumerated.
 */
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using System.Collections.Generic;

namespace Bellero.Modules.UserManagement
{
    internal class UserManagementChildViewInfo
    {
        public UserManagementChildViewInfo(ViewCompositionKey viewCompositionKey, IEnumerable<ObjectIdentifier> children)
        {
            ViewCompositionKey = viewCompositionKey;
            Children = children;
        }

        public ViewCompositionKey ViewCompositionKey { get; }
        public IEnumerable<ObjectIdentifier> Children { get; }
    }
}
