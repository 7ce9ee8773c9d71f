// Stand-in for Neo.Lua (Neo.IronLua): LuaChunk, a Lua source checked for syntax and ready to run.
namespace Neo.IronLua
{
    public sealed class LuaChunk
    {
        internal LuaChunk(Lua lua, string name, string code, string[] parameterNames)
        {
            Lua = lua;
            ChunkName = name;
            Code = code;
            ParameterNames = parameterNames;
        }

        public Lua Lua { get; }

        public string ChunkName { get; }

        internal string Code { get; }

        /// <summary>Names the chunk's arguments are bound to, in order.</summary>
        internal string[] ParameterNames { get; }
    }
}
