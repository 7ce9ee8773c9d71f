/*
 * Lists the script languages, with None meaning no language.
 */
namespace Bellero.ScriptServices.ScriptHost
{
  public enum ScriptLanguages
  {
    Lua,
    JavaScript,
    None
  }
}
