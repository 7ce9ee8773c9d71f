/*
 * Abstracts a script-engine table so callers can index it, enumerate children, call its functions,
 * set members, add or remove array items, merge tables and convert it to dictionaries, lists or
 * plain values; GetWrappedTable exposes the underlying engine object.
 */
using System;
using System.Collections.Generic;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.ScriptHost.Helper;

namespace Bellero.ScriptServices.Interfaces.ScriptHost
{
  public interface IScriptTable
  {
    IEnumerable<IScriptTable> Children { get; }
    IScriptTable this[object key] { get; }

    bool AddArrayItem(object item);
    bool ContainsKey(string key);
    object GetWrappedTable();
    IScriptTable Invoke(string function, params object[] args);
    bool IsTable();
    IDictionary<string, object> Mapping();
    IScriptTable Merge(params IScriptTable[] args);
    bool RemoveArrayItem(object item);
    void SetMemberFunction(string funcName, object retValue);
    void SetMemberValue(string memberName, object value);
    IDictionary<string, object> StringMapping();
    object ToData();
    IDictionary<string, IScriptTable> ToDictionary();
    IList<IScriptTable> ToList();
    object ToValue();
    T ToValue<T>();
    string Type();
  }
}
