/*
 * Holds a free-form block of script statements as a token. The text is parsed into a ScriptNode
 * tree against the target service and root object, and that tree supplies the error state, the Lua
 * output and the saved form. On load, UpdateInternal parses the saved tree, prints it back as
 * text, parses that text again and formats it with Roslyn for editing. Setting Statements parses
 * the new text at once and announces new Lua output. UpdateStatements runs the same load path on
 * the token's own save dictionary, rebuilding the text from the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// 복합 스크립트 구문 토큰
    /// </summary>
    public class CompoundStatementsToken : AbstractActionToken
    {
        /// <summary>
        /// 노드
        /// </summary>
        private ScriptNode node;
        /// <summary>
        /// 파서
        /// </summary>
        private IExpressionParser parser;
        /// <summary>
        /// 루트오브젝트
        /// </summary>
        private IPropertyObject rootObject;
        /// <summary>
        /// 서비스
        /// </summary>
        private ITargetService service;
        /// <summary>
        /// 스태이먼트 문자열
        /// </summary>
        private string statements = string.Empty;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="service"></param>
        /// <param name="rootObject"></param>
        /// <param name="parentNode"></param>
        /// <param name="data"></param>
        public CompoundStatementsToken(ITargetService service, IPropertyObject rootObject, TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.service = service;
            this.rootObject = rootObject;
            // The parser must exist before UpdateInternal runs; with no "Statements" entry, as in
            // CreateDefault, node stays null and the text stays empty.
            parser = ExpressionParser.CreateParser(true);
            UpdateInternal(data);
            Type = TokenTypes.CompoundStatements;
        }

        /// <summary>
        /// 에러유무 반환
        /// </summary>
        public override bool HasError
        {
            get
            {
                // Errors are judged on the last parsed tree, not on the raw text.
                return parser.HasParseError(node);
            }
        }

        /// <summary>
        /// Lua스트립트 반환
        /// </summary>
        public string LuaStatements
        {
            get
            {
                if (node != null)
                {
                    // The tree is normalized before conversion and rendered at indent level 0.
                    return parser.Normalize(node).ToLuaString(0);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 스크립트노드 반환
        /// </summary>
        public override ScriptNode ScriptNode
        {
            get
            {
                return node;
            }
        }

        /// <summary>
        /// 스태이먼트 구문
        /// </summary>
        public string Statements
        {
            get
            {
                return statements;
            }

            set
            {
                // Only a real text change triggers a new parse; LuaStatements is announced again
                // because it is computed from node.
                if (this.SetProperty(ref statements, value))
                {
                    node = parser.Parse(service, rootObject, statements);
                    this.OnPropertyChanged("LuaStatements");
                }
            }
        }

        /// <summary>
        /// 기본 토큰 생성 메서드
        /// </summary>
        /// <param name="serviceObj">서비스객체</param>
        /// <param name="rootObj">루트객체</param>
        /// <param name="parentNode">TokenNode 개체</param>
        /// <returns>CompoundStatementsToken</returns>
        public static CompoundStatementsToken CreateDefault(ITargetService serviceObj, IPropertyObject rootObj, TokenNode parentNode)
        {
            return new CompoundStatementsToken(serviceObj, rootObj, parentNode, new Dictionary<string, object>());
        }

        /// <summary>
        /// 스태이먼트 갱신
        /// </summary>
        public void UpdateStatements()
        {
            // Round-trips through the save dictionary, so the text is rebuilt and reformatted from
            // the current tree.
            UpdateInternal(GetSaveDictionary());
        }

        /// <summary>
        /// 토큰 복제
        /// </summary>
        /// <returns>IToken</returns>
        protected override IToken CloneInternal()
        {
            return new CompoundStatementsToken(service, rootObject, ParentNode, GetCloneDictionary());
        }

        /// <summary>
        /// 저장 딕셔너리 반환
        /// </summary>
        /// <param name="dictionary">Dictionary<string, object> 개체</param>
        /// <param name="needValidationID">유효성 검사 필요 여부</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "CompoundStatements");
            // Only the tree's dictionary is saved, not the formatted text; without a tree the key
            // is left out, and a reload leaves node null.
            if (node != null)
            {
                dictionary.Add("Statements", node.GetSaveDictionary());
            }
        }

        /// <summary>
        /// 토큰 갱신
        /// </summary>
        /// <param name="data">Dictionary<string, object> 개체</param>
        private void UpdateInternal(IDictionary<string, object> data)
        {
            object value;
            if (data.TryGetValue("Statements", out value))
            {
                node = parser.Parse(service, rootObject, value as IDictionary<string, object>);

                var interNode = node as IntermediateNode;
                string statement = string.Empty;
                if (interNode != null)
                {
                    // For a container node the printed children are joined with no separator; any
                    // other node is printed whole.
                    statement = interNode.Children.OfType<ScriptNode>().Aggregate(string.Empty, (accum, x) => accum + x);
                }
                else
                {
                    statement = node.ToString();
                }
                

                // Text marked "[undefined]" is not parsed again, so the tree loaded from the
                // dictionary is kept.
                if (!statement.Contains("[undefined]"))
                {
                    node = parser.Parse(service, rootObject, statement);
                }

                if (node != null)
                {
                    // The text is wrapped in a dummy method body so Roslyn can parse it as
                    // statements; the first block found is that body, reformatted by
                    // NormalizeWhitespace.
                    var syntaxTree = CSharpSyntaxTree.ParseText("void Do() {\n @@@ }".Replace("@@@", statement));
                    statements =
                        syntaxTree.GetRoot().DescendantNodes().OfType<Microsoft.CodeAnalysis.CSharp.Syntax.BlockSyntax>().First().
                        NormalizeWhitespace().ToFullString();

                    var formattedLines = statements.Replace("\r\n", "\n").Split("\n".ToCharArray());
                    StringBuilder builder = new StringBuilder();
                    // Drops the first and last lines, which are the braces, and cuts the first
                    // four characters of each line, the body indent. Example: "a=1;b=2;" gives "a
                    // = 1;\nb = 2;\n".
                    foreach (var line in formattedLines.Skip(1).Take(formattedLines.Length - 2))
                    {
                        builder.Append(new string(line.Skip(4).ToArray()));
                        builder.Append("\n");
                    }
                    // Assigned to the field directly, so no change notification is raised and the
                    // text is not parsed again.
                    statements = builder.ToString();
                }
                else
                {
                    // Reached when parsing the text returned null; the setter parses the text
                    // again and raises notifications only if the text differs from the current
                    // value.
                    this.Statements = statement;
                }
            }
        }
    }
}
