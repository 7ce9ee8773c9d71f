/*
 * A migratable property that yields a string-keyed dictionary and carries a settable current
 * screen.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateProperty
    {
        IDictionary<string, object> Migrate();
        IScreen CurrentScreen { get; set; }
    }
}
