/*
 * A migratable object whose Migrate call yields a string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateObject
    {
        IDictionary<string, object> Migrate();
    }
}
