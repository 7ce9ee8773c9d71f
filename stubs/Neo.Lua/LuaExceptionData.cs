// Stand-in for Neo.Lua (Neo.IronLua): LuaExceptionData, the Lua side of an exception's stack trace.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Debugging;

namespace Neo.IronLua
{
    public sealed class LuaExceptionData
    {
        private readonly Exception exception;

        private LuaExceptionData(Exception exception)
        {
            this.exception = exception;
        }

        public static LuaExceptionData GetData(Exception ex)
        {
            return new LuaExceptionData(ex);
        }

        /// <summary>
        /// The Lua frames of the error (innermost first), after skipping the first skipFrames of
        /// them; with no Lua frames the CLR stack trace. skipSClrFrame is kept for the callers' form.
        /// </summary>
        public string GetStackTrace(int skipFrames, bool skipSClrFrame)
        {
            var luaException = FindInterpreterException(exception);
            if (luaException == null)
            {
                return exception?.StackTrace ?? string.Empty;
            }

            var builder = new StringBuilder();
            builder.AppendLine(luaException.DecoratedMessage ?? luaException.Message);
            IEnumerable<WatchItem> frames = luaException.CallStack ?? new List<WatchItem>();
            foreach (var frame in frames.Skip(Math.Max(0, skipFrames)))
            {
                builder.Append("   at ").Append(frame.Name ?? "?");
                if (frame.Location != null)
                {
                    builder.Append(" line ").Append(frame.Location.FromLine);
                }
                builder.AppendLine();
            }
            return builder.ToString();
        }

        private static InterpreterException FindInterpreterException(Exception ex)
        {
            while (ex != null)
            {
                if (ex is InterpreterException interpreterException)
                {
                    return interpreterException;
                }
                ex = ex.InnerException;
            }
            return null;
        }
    }
}
