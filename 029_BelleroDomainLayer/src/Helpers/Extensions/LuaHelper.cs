/*
 * Builds Lua table-constructor text from nested string-keyed dictionaries, and turns a .NET string
 * into a double-quoted Lua string literal. GetLuaString walks one dictionary and recurses into
 * nested dictionaries and into lists of dictionaries. It writes every line through
 * DomainLayerUtilities.TabAndAppendLine with an indent depth. ConvertToStringForLuaCode escapes
 * text and wraps it in quotes.
 */
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Lua編集用ヘルパ
    /// </summary>
    internal static class LuaHelper
    {
        #region Method

        /// <summary>
        /// 指定辞書型内容を元にLua形式の文字列を再帰的に生成する
        /// </summary>
        /// <param name="bindingDict">再帰的に文字列を生成する場合の基となるDictionary</param>
        /// <param name="indent">デバッグ用生成文字列インデント</param>
        /// <returns>Lua形式の文字列</returns>
        internal static string GetLuaString(this IDictionary<string, object> bindingDict, int indent = 1)
        {
            StringBuilder sb = new StringBuilder();
            // Entries of this table are written at indent+1, while the list branch writes its own
            // key line and closing brace at indent.
            int nowindent = indent + 1;
            
            foreach (KeyValuePair<string, object> dic in bindingDict)
            {
                string key = dic.Key;
                object value = dic.Value;

                IList<IDictionary<string, object>> obj_l;

                // A list of dictionaries becomes a Lua array of anonymous tables: key = {, then {,
                // fields and }, for each element, then a closing },.
                if ((obj_l = value as IList<IDictionary<string, object>>) != null)
                {
                    DomainLayerUtilities.TabAndAppendLine(sb, key + " = {", indent);
                    foreach (IDictionary<string, object> p in obj_l)
                    {
                        DomainLayerUtilities.TabAndAppendLine(sb, "{", nowindent);
                        sb.Append(GetLuaString(p, nowindent));
                        DomainLayerUtilities.TabAndAppendLine(sb, "},", nowindent);
                    }

                    DomainLayerUtilities.TabAndAppendLine(sb, "},", indent);
                }
                else if (value is IDictionary<string, object>)
                {
                    DomainLayerUtilities.TabAndAppendLine(sb, key + " = {", nowindent);
                    IDictionary<string, object> dir_obj = (IDictionary<string, object>)value;
                    DomainLayerUtilities.TabAndAppendLine(sb, GetLuaString(dir_obj, nowindent), 1);
                    DomainLayerUtilities.TabAndAppendLine(sb, "},", nowindent);
                }
                else if (value != null)
                {
                    // The value is concatenated through ToString, so a string value is written
                    // without quotes or escaping; for example, key Id with value 5 gives Id = 5,.
                    DomainLayerUtilities.TabAndAppendLine(
                        sb,
                        key + " = " + value + ",",
                        nowindent);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lua形式の文字列へ変換する。
        /// </summary>
        /// <param name="source">変換対象の文字列。</param>
        /// <returns>Lua形式の文字列</returns>
        internal static string ConvertToStringForLuaCode(this string source)
        {
            // Null gives an empty .NET string, not an empty Lua literal.
            if (source == null)
            {
                return string.Empty;
            }

            string result;
            // Order matters here. CRLF is folded first so one line break yields one \n, and
            // backslashes are doubled before any escape is added so the added backslashes are not
            // doubled again. For example, a\b, CRLF, "c" becomes a\\b\n\"c\".
            result = source.Replace("\r\n", "\n")
                           .Replace("\\", "\\\\")
                           .Replace("\n", "\\n")
                           .Replace("\t", "\\t")
                           .Replace("\r", "\\n")
                           .Replace("\"", "\\\"")
                           .Replace("'", "'")
                           .Replace("'", "\\'");
            // The escaped text is wrapped in double quotes to give the final literal, for example
            // "a\\b\n\"c\"".
            result = string.Format(CultureInfo.CurrentCulture, @"""{0}""", result);

            return result;
        }

        #endregion
    }
}
