/*
 * Variable-type migration step exposing its variable type rows as a string list.
 */
using System.Collections.Generic;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateServiceVariableType : IMigrateService
    {
        List<string> VariableTypeRows { get; }
    }
}
