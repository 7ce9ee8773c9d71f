/*
 * Extends a script table with global-environment operations: running script text, optionally with
 * named arguments, and loading scripts by path, with optional caching, or from a stream, each
 * returning a script table.
 */
using System.IO;
using System.Collections.Generic;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.ScriptHost.Wrapper;
using Bellero.ScriptServices.ScriptHost.Helper;

namespace Bellero.ScriptServices.Interfaces.ScriptHost
{
  public interface IScriptGlobal : IScriptTable
  {
    IScriptTable Execute(string script);
    IScriptTable Execute(string script, params KeyValuePair<string, object>[] args);
    IScriptTable Require(string path, bool useCache = true);
    IScriptTable Require(Stream stream);
    IScriptTable Require(string path, bool useCache, params KeyValuePair<string, object>[] args);
  }
}
