/*
 * Evaluates a user-written expression with the given value bound to x, using one Lua script global
 * that the static constructor creates once and every call shares.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost;

namespace Bellero.Modules.ScreenDesign.Services
{
    public static class ExpressionValueHelper
    {
        private static IScriptGlobal scriptGlobal;

        static ExpressionValueHelper()
        {
            // 互換性維持のためにスクリプトエンジンはLuaにしておく
            scriptGlobal = ScriptService.CreateGlobal(ScriptLanguages.Lua);
        }

        public static object ExpressionEvaluation(ExpressionValue expression, object value)
        {
            if (expression == null)
            {
                return null;
            }

            // C-style operators are rewritten and "return " is prepended, so "x != 0 && x < 5"
            // runs as "return x ~= 0 and x < 5"; an empty expression runs as just "return ".
            var script = "return " + ToLua(expression.Value);
            var arg = new KeyValuePair<string, object>("x", value);
            var result = scriptGlobal.Execute(script, arg);
            return result.ToValue();
        }

        private static string ToLua(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            return s
                .Replace("!=", "~=")
                .Replace("&&", "and")
                .Replace("||", "or");
        }
    }
}
