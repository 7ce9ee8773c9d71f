/*
 * Static helpers for the invocation-expression node. They read fixed child positions of ScriptNode
 * trees to pull out an object name, a method name or a loop flag. They also split a Lua path into
 * its object part and property part, and test for or strip quote marks on literal text. Two
 * helpers work together: PropertyWithoutObjectName relies on ObjectNameWithoutProperties.
 * RemoveQuotationMark relies on IsStringLiteral.
 */
using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using System.Linq;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal partial class InvocationExpressionNode
    {
        /// <summary>
        /// Builds a source with a Container object and a method name. When the tree is too shallow,
        /// objectName stays null and the method defaults to Refresh, which is written as "reload".
        /// Any other method name is lower-cased, so "Stop" becomes "stop".
        /// </summary>
        private static IDictionary<string, object> GetWebBrowserOperatorDownloadSourceDictionary(ScriptNode node)
        {
            object objectName = null;
            string method = "Refresh";
            // The guard checks both Children[0] and Children[1] before reading their children.
            if (node.Children.Count > 1 && node.Children[0].Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                ScriptNode first = node.Children[1].Children[0].As<ScriptNode>();
                objectName = first?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
                method = node.Children[0].Children[1].As<ScriptNode>()?.ToString() ?? "Refresh";
            }
            return new Dictionary<string, object>
            {
                {
                    "Object", new List<object>
                    {
                        "Container", objectName
                    }
                },
                {
                    "Method", new Dictionary<string, object>
                    {
                        {"Name", method == "Refresh" ? "reload" : method.ToLowerInvariant() }
                    }
                }
            };
        }

        /// <summary>
        /// 指定した引数のWhenOverプロパティの値を返します。
        /// </summary>
        private static object GetWhenOver(ScriptNode node)
        {
            // The value is read from the third child of the second child. Loop maps to true and
            // Stop to false. Text that fails to parse, another enum value or a shorter tree all
            // give null.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 2)
            {
                if (Enum.TryParse(node.Children[1].Children[2].As<ScriptNode>()?.ToString(), out WhenOver result))
                {
                    switch (result)
                    {
                        case WhenOver.Loop:
                            return true;
                        case WhenOver.Stop:
                            return false;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 値がダブルまたはシングルクォーテーションでエスケープされた文字列リテラルかどうかを取得します。
        /// </summary>
        /// <param name="str">検査する文字列。</param>
        /// <returns>文字列リテラルの場合は <c>true</c>。それ以外の場合は <c>false</c>。</returns>
        private static bool IsStringLiteral(string str)
        {
            // && binds tighter than ||, so a value qualifies when it both starts and ends with the
            // same quote kind. A one-character string made of a single quote mark passes, because
            // that one character is both its first and last.
            return str.StartsWith("\"", StringComparison.OrdinalIgnoreCase) && str.EndsWith("\"", StringComparison.OrdinalIgnoreCase)
                || str.StartsWith("'", StringComparison.OrdinalIgnoreCase) && str.EndsWith("'", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// プロパティなしのオブジェクト名を返します。
        /// </summary>
        private static string ObjectNameWithoutProperties(ScriptNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }

            // プロパティ/メソッドのないパスで返す
            string objName = node.Children.First().As<ScriptNode>().ToLuaString(0);
            int idx = 0;
            if (objName.Contains(".Properties"))
            {
                idx = objName.IndexOf(".Properties", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                idx = objName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
            }

            // For "Screen1.Button1.Properties.Text" the cut falls at ".Properties", giving
            // "Screen1.Button1". For "Screen1.Button1.Click" the cut falls at the last dot, giving
            // the same result. Text without a dot is returned whole.
            if (idx != -1)
            {
                return objName.Remove(idx);
            }

            return objName;
        }

        /// <summary>
        /// プロパティ名を返します。
        /// </summary>
        private static string PropertyWithoutObjectName(ScriptNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }

            // Uses the Lua text of the whole node, while the object name comes from its first
            // child. Every occurrence of that name followed by a dot is removed, so
            // "Screen1.Button1.Properties.Text" gives "Properties.Text".
            string propString = node.ToLuaString(0);
            string objName = ObjectNameWithoutProperties(node);

            return propString.Replace(objName + ".", "");
        }

        /// <summary>
        /// 指定した文字列に、ダブルまたはシングル クォーテーションのある場合は、これらをトリミングして返します。
        /// </summary>
        /// <param name="str">検査する文字列。</param>
        /// <returns>文字列。</returns>
        private static string RemoveQuotationMark(string str)
        {
            // Text that is not wrapped in matching quotes is returned unchanged. Otherwise
            // double-quote stripping runs before single-quote stripping.
            if (!IsStringLiteral(str))
            {
                return str;
            }

            return str.RemoveIfStartsWith("\"", StringComparison.OrdinalIgnoreCase).RemoveIfEndsWith("\"", StringComparison.OrdinalIgnoreCase).RemoveIfStartsWith("'", StringComparison.OrdinalIgnoreCase).RemoveIfEndsWith("'", StringComparison.OrdinalIgnoreCase);
        }
    }
}
