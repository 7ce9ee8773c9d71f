// Stand-in for Neo.Lua (Neo.IronLua): compile options and the debug engine that keeps Lua stack traces.
namespace Neo.IronLua
{
    public interface ILuaDebug
    {
    }

    /// <summary>Asks for Lua line information in stack traces; the interpreter here always keeps it.</summary>
    public class LuaStackTraceDebugger : ILuaDebug
    {
    }

    public class LuaCompileOptions
    {
        public ILuaDebug DebugEngine { get; set; }
    }
}
