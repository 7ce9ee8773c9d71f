/*
 * Declares how scripts are reached: script tables are loaded from streams or named resources,
 * global tables and their enum values are read, and the clipart, container and converter type
 * names are exposed along with a Roslyn metadata reference for global actions. It also checks an
 * object's API version and validates control properties through a named method.
 */
using System.IO;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using System.Collections.Generic;
using Bellero.ScriptServices.ScriptHost.Helper;
using Neo.IronLua;
using Bellero.ScriptServices.ScriptHost.Wrapper;
using System.Collections;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.ScriptServices.Interfaces
{
  public interface IScriptAccessService
  {
    IEnumerable<string> ClipartTypes { get; }
    IEnumerable<string> ContainerTypes { get; }
    IEnumerable<string> ConverterTypes { get; }
    MetadataReference GlobalActionsMetadata { get; }

    bool CheckAPIVersion(object obj);
    IScriptTable Get(Stream stream);
    IScriptTable Get(string resourceName, bool returnStructAsTable = false);
    IScriptTable Get(string resourceName, bool returnStructAsTable, bool needCompile);
    IScriptTable GetGlobal(string resourceName);
    IEnumerable<IEnumValueItem> GetGlobalEnumValues(string key, string targetTable);
    bool OnValidateControlProperty(string methodName, string type, string propertyName);
  }
}
