/*
 * Supplies migrated property definitions as an untyped object list.
 */
using System.Collections.Generic;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IGraphicalObjectPropertyDefs
    {
        List<object> GetMigratedProperties();
    }
}
