/*
 * Represents a unary Not operator, in either logical-not or complement form, as a token whose
 * single operand is the first child of its ParentNode. It is built from a saved dictionary by
 * parsing OperatorName, or from a parsed script node by its runtime type name, with LogicalNot as
 * the fallback. ToScript emits the operator symbol followed by the parenthesised operand script.
 * HasError requires exactly one child that has a token, and validation checks the operand's type
 * only for the logical form. The save dictionary embeds the operand's own dictionary along with
 * the operator and the generated script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using static Bellero.DomainLayer.Interface.TOAProperty;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// logical not 的token操作
    /// </summary>
    public class NotOperatorToken : OperatorToken
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        static Dictionary<string, NotType> expressionTable = new Dictionary
            <string, NotType>
        {
            ["LogicalNotExpressionNode"] = NotType.LogicalNot,
            ["BitwiseNotExpressionNode"] = NotType.Complement
        };

        /// <summary>
        /// 合法数据类型
        /// </summary>
        static IList<string> ValidTypeList = new List<string>()
            {
                "Bool",
                "BoolProperty",
                VariableTypes.BOOL.ToString(),
                "Bool"
            };

        /// <summary>
        /// 根据传入的上下文初始化一个logical not操作符的token
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="data">编辑信息</param>
        public NotOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            Type = TokenTypes.NotOperator;

            // The operator changes only if OperatorName is present. CreateDefault's empty
            // dictionary skips this block and leaves the field's default.
            if (data.TryGetValue("OperatorName", out var name))
            {
                SelectedOperatorType = NotType.LogicalNot;

                // A stored enum value is read back through its name, so Complement saved by
                // GetSaveDictionaryInternal becomes "Complement". Null or unknown text leaves
                // LogicalNot.
                if (Enum.TryParse(name?.ToString(), out NotType type))
                {
                    SelectedOperatorType = type;
                }
            }
        }

        /// <summary>
        /// 构造函数，根据Node信息生成Token
        /// </summary>
        /// <param name="node"></param>
        public NotOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            SelectedOperatorType = NotType.LogicalNot;

            Type = TokenTypes.NotOperator;

            // A BitwiseNotExpressionNode selects Complement, and every other node type keeps
            // LogicalNot.
            var typeName = node.GetType().Name;

            if (expressionTable.ContainsKey(typeName))
            {
                SelectedOperatorType = expressionTable[typeName];
            }
        }



        #region Conditions

        #region HasError

        /// <summary>
        /// 通过判断自己是否具有所有的子节点以及子节点中是否包含有空的Token来判断是否存在错误
        /// </summary>
        public override bool HasError
        {
            get
            {
                // Exactly one child with a token is required. Zero children, two children, or a
                // child without a token all report an error.
                var children = ParentNode.Children;

                if (children == null)
                {
                    return true;
                }

                if (ParentNode.Children.Count != 1)
                {
                    return true;
                }

                if (children.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region SelectedOperatorType

        /// <summary>
        /// 选定的操作类型
        /// </summary>
        private NotType operatorType;

        /// <summary>
        /// 选定的操作类型
        /// </summary>
        public NotType SelectedOperatorType
        {
            get { return operatorType; }
            set { this.SetProperty(ref operatorType, value, nameof(SelectedOperatorType)); }
        }
        #endregion

        protected override string TypeString => "Not";
        #region Function
        #region CreateDefault

        /// <summary>
        /// 创建Logical Not Token的实例
        /// </summary>
        /// <returns>创建完成的实例</returns>
        public static NotOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new NotOperatorToken(parentNode, new Dictionary<string, object>());
        }
        #endregion

        #region ToScript

        /// <summary>
        /// 获取脚本
        /// 先根据选的逻辑非对应的字符串，然后加上Node1的脚本内容获得脚本的内容
        /// </summary>
        /// <returns>获取的脚本</returns>
        public override string ToScript()
        {
            // A missing child or operand becomes the dummy identifier.
            var node = ((ParentNode?.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            var sb = new StringBuilder();

            // The symbol is the key of the first NotTable entry whose value is the selected
            // operator. It is written directly before the parenthesised operand with no space
            // between them.
            sb.Append(OperationItemsLists.NotTable.FirstOrDefault(x => x.Value == SelectedOperatorType).Key);

            sb.Append("(");

            sb.Append(node);

            sb.Append(")");

            return sb.ToString();
        }
        #endregion

        #region CloneInternal

        /// <summary>
        /// 当前类的克隆操作
        /// </summary>
        /// <returns>克隆后的Token</returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt through the dictionary constructor and shares the same
            // ParentNode, so it takes its operator from the OperatorName in the clone dictionary.
            return new NotOperatorToken(ParentNode, GetCloneDictionary());
        }
        #endregion

        #region GetSaveDictionaryInternal

        /// <summary>
        /// 获得用于保存当前类的内部值的字典
        /// </summary>
        /// <param name="dictionary">需要输出的字典</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The TypeString "Not" is written here directly as the "Type" entry.
            dictionary.Add("Type", TypeString);

            // Children[0] is read without a count check, so saving expects the operand child to
            // exist.
            var dest = ParentNode.Children[0].ToTokenNode();

            if (dest.Token != null)
            {
                // An AbstractToken operand contributes its clone dictionary, honouring
                // needValidationID. Other token types fall back to their save dictionary, and a
                // child with no token writes no Destination.
                dictionary.Add("Destination", (dest.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
                                              dest.Token.GetSaveDictionary());
            }

            dictionary.Add("OperatorName", SelectedOperatorType);

            // The generated script is stored as well. It reflects the operand at save time,
            // including the dummy identifier when the operand has no token.
            dictionary.Add(TOAProperty.Expression.Keys.Expression, ToScript());
        }
        #endregion

        #region ValidateInternal

        /// <summary>
        /// 进行验证检查，验证结果放入errors中
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // Connection and object-property checks run for both operator forms, but the Boolean
            // type check runs only for LogicalNot, so a Complement operand is not limited to
            // ValidTypeList. An absent child is passed as null instead of being indexed.
            if (ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors) &&
                TOAHelper.ValidateObjectProperty(ParentNode.Children[0].ToTokenNode(), ref errors) &&
                SelectedOperatorType == NotType.LogicalNot)
            {
                TOAHelper.ValidateType(ParentNode.Children[0].ToTokenNode(), ref errors, NotOperatorToken.ValidTypeList, "Bool, Condition");
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
