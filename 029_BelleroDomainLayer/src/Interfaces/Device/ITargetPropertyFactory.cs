/*
 * Builds target IProperty lists either from a pair of script tables, definitions and values, or
 * from a data dictionary.
 */
using System.Collections.Generic;

using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface ITargetPropertyFactory
    {
        IList<IProperty> GetPropertiesData(IScriptTable definitionsTable, IScriptTable valuesTable);
        IList<IProperty> GetPropertiesFromData(IDictionary<string, object> dictionary);
    }
}
