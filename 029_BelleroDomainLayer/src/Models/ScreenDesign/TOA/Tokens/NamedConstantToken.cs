/*
 * Represents a named constant such as PI, the Napier constant, a random value, or the FromData and
 * ToData markers, and encodes the chosen constant in the token's Type. Both constructors start
 * from TokenTypes.NamedConstant and switch Type only when the input matches a script value in
 * typeTable. That input is either the saved NamedConstantType string or an IdentifierName node
 * marked as a named constant. ToScript and the save dictionary emit the same script value, so
 * saving and reloading round-trips. DisplayName reads the separate displayNameTable.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Services.ScreenDesign;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// 数学常数的Token
    /// </summary>
    public sealed class NamedConstantToken : AbstractActionToken
    {
        /// <summary>
        /// 初始化NamedConstantToken实例的构造函数
        /// </summary>
        /// <param name="data">用于生成NamedConstantToken的初始化数据</param>
        public NamedConstantToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            Type = TokenTypes.NamedConstant;

            // The saved value is matched against typeTable's script strings, not its keys. For
            // example, "_Math_PI" gives Type PI, while an unmatched or absent value leaves
            // NamedConstant.
            if (data.TryGetValue("NamedConstantType", out var ret))
            {
                if (typeTable.Any(x => x.Value == ret?.ToString()))
                {
                    Type = typeTable.First(x => x.Value == ret?.ToString()).Key;
                }
            }
        }

        /// <summary>
        /// 根据语法节点来构建一个NamedConstantToken
        /// </summary>
        /// <param name="node">文法节点</param>
        public NamedConstantToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            Type = TokenTypes.NamedConstant;

            // All three conditions must hold: the node's Type string, its runtime class and its
            // identifier kind. Any other node keeps Type NamedConstant.
            if (node.Type == "IdentifierName" && node is IdentifierNameNode inn &&
                inn.IdentifierType == ObjectTypeHelper.ObjectType.NamedConstant)
            {
                if (typeTable.Any(x => x.Value == inn.ToString()))
                {
                    Type = typeTable.First(x => x.Value == inn.ToString()).Key;
                }
            }
        }

        #region 属性

        /// <summary>
        /// 常量显示时的名称
        /// </summary>
        private static IDictionary<TokenTypes, string> displayNameTable =
            new Dictionary<TokenTypes, string>()
            {
                {TokenTypes.Napier_S_Constant, "E"},
                {TokenTypes.PI, "PI"},
                { TokenTypes.Random, "random"},
                { TokenTypes.FromData, "FromData" },
                { TokenTypes.ToData, "ToData" }
            };

        /// <summary>
        /// 常数类型对应的实际数值
        /// </summary>
        private static IDictionary<TokenTypes, string> typeTable =
            new Dictionary<TokenTypes, string>()
            {
                { TokenTypes.PI, "_Math_PI" },
                { TokenTypes.Napier_S_Constant, "_Math_Napier" },
                { TokenTypes.Random, "_Math_Random" },
                { TokenTypes.FromData, "___FromData___" },
                { TokenTypes.ToData, "___ToData___" }
            };


        /// <summary>
        /// 常量显示时的名称
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Types without an entry, including the NamedConstant fallback, show an empty name
                // rather than throwing.
                if (!displayNameTable.ContainsKey(Type))
                {
                    return string.Empty;
                }

                return displayNameTable[Type];
            }
        }
        #endregion

        #region 函数

        /// <summary>
        /// 获取常量Token所对应的脚本
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            // This uses the same fallback as DisplayName: a Type missing from typeTable yields an
            // empty script.
            if (!typeTable.ContainsKey(Type))
            {
                return string.Empty;
            }

            return typeTable[Type];
        }



        /// <summary>
        /// 创建Named Constant Token的实例
        /// </summary>
        /// <param name="type">常量类型Token</param>
        /// <returns>Token的实例</returns>
        public static NamedConstantToken CreateDefault(TokenNode parent, TokenTypes type = TokenTypes.PI)
        {
            // Type is assigned after construction by the object initializer. The empty dictionary
            // only yields the fallback, and the argument, PI by default, replaces it.
            return new NamedConstantToken(parent, new Dictionary<string, object>()) {Type = type};
        }

        /// <summary>
        /// 当前类的克隆操作
        /// </summary>
        /// <returns>克隆后的Token</returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt from the clone dictionary, so its Type is recovered only through
            // a matching NamedConstantType entry.
            return new NamedConstantToken(ParentNode, GetCloneDictionary());
        }

        /// <summary>
        /// 获得用于保存当前类的内部值的字典
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The fixed "Type" entry records the token kind, not the chosen constant, and this
            // override writes only these two entries.
            dictionary.Add("Type", "NamedConstant");
            // The script string is stored, and the dictionary constructor matches it back to the
            // same Type. A Type outside typeTable saves an empty string, which reloads as
            // NamedConstant.
            dictionary.Add("NamedConstantType", typeTable.ContainsKey(Type) ? typeTable[Type] : string.Empty);
        }
        #endregion
    }
}
