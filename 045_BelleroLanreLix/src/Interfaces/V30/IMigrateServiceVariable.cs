/*
 * Variable migration step that also finds variables by name, migrates bindings separately, and
 * reports whether logging is enabled for a parent or child.
 */
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateServiceVariable : IMigrateService
    {
        IVariable GetVariableByName(string variableName);

        void MigrateBindings();

        bool IsEnableParentLogging(string parentName);

        bool IsEnableChildLogging(string parentName, string childName);
    }
}
