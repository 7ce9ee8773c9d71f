/*
 * Represents an And/Or operator as a token whose two operands are the first two children of its
 * ParentNode. A token can be built from a saved dictionary, which reads the operator name, or from
 * a parsed script node, whose runtime type name is mapped to And or Or. ToScript rebuilds the
 * script text from the two operand tokens. HasError and ValidateInternal check that both operands
 * exist and have a Boolean type. The save dictionary stores the operator name so that the
 * dictionary constructor can rebuild or clone the token.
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
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Logical Condition操作符Token
    /// 
    /// 对布尔类型的数据2项进行运算
    /// 
    /// And/Or运算
    /// 
    /// </summary>
    public class LogicalConditionOperatorToken : OperatorToken
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        static Dictionary<string, LogicalConditionType> expressionTable = new Dictionary
            <string, LogicalConditionType>
        {
            ["LogicalAndExpressionNode"] = LogicalConditionType.And,
            ["LogicalOrExpressionNode"] = LogicalConditionType.Or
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
        /// 根据传入的数据初始化Logical操作内容
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="data">需要初始化的数据</param>
        public LogicalConditionOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode,
            data)
        {
            Type = TokenTypes.LogicalConditionOperator;

            // The operator only changes when the OperatorName key is present. Without it the
            // setter is never called and the backing field keeps its default value, as with the
            // empty dictionary that CreateDefault passes.
            if (data.TryGetValue("OperatorName", out var name))
            {
                // And is the fallback when the stored name cannot be parsed, for example when the
                // value is null or the name is unknown.
                SelectedOperatorType = LogicalConditionType.And;

                // The value is read through ToString, so an enum saved by
                // GetSaveDictionaryInternal, such as Or, becomes "Or" and parses back to Or.
                if (Enum.TryParse(name?.ToString(), out LogicalConditionType type))
                {
                    SelectedOperatorType = type;
                }
            }
        }

        /// <summary>
        /// 根据参数的脚本节点对象来生成Logical的有关信息
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="node">逻辑运算脚本节点</param>
        public LogicalConditionOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            this.SelectedOperatorType = LogicalConditionType.And;

            Type = TokenTypes.LogicalConditionOperator;

            // The node's runtime class name selects the operator: a LogicalOrExpressionNode gives
            // Or, and any type not in expressionTable leaves the And set above.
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
                // Three cases count as an error: the parent has no child list, it does not hold
                // exactly two children, or some child has no token. A parent with one child, or
                // with three, is an error.
                var children = ParentNode.Children;

                if (children == null)
                {
                    return true;
                }

                if (ParentNode.Children.Count != 2)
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
        private LogicalConditionType operatorType;

        /// <summary>
        /// 选定的操作类型
        /// </summary>
        public LogicalConditionType SelectedOperatorType
        {
            get { return operatorType; }
            set { this.SetProperty(ref operatorType, value, nameof(SelectedOperatorType)); }
        }
        #endregion

        protected override string TypeString => "LogicalCondition";
        #region Function
        #region CreateDefault
        /// <summary>
        /// 创建初始化的实例
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <returns>生成的Token</returns>
        public static LogicalConditionOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new LogicalConditionOperatorToken(parentNode, new Dictionary<string, object>());
        }
        #endregion

        #region ToScript

        /// <summary>
        /// 根据当前选中的操作类型，获取对应的操作符，并且Node1,Node2使用Dummy字符串作为默认值
        /// 如果父节点不为空则从父节点获取Nodel,Node2,
        /// 得到Node1, Node2的脚本内容
        /// 返回格式如下
        /// Node1 当前选中的类型的逻辑运算符(&amp;&amp;/||) Node2
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            // Each operand is wrapped in parentheses so that nested operators keep their grouping,
            // for example "(a)&&(b)". An operand with no child or no token becomes the dummy
            // identifier.
            var left = ((ParentNode?.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            // The right operand needs at least two children. With only one child, the right side
            // becomes the parenthesised dummy identifier after the operator.
            var right = ((ParentNode?.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            var sb = new StringBuilder("(");

            sb.Append(left);

            sb.Append(")");

            // The operator text comes from a reverse lookup: the first LogicalConditionTable entry
            // whose value equals SelectedOperatorType supplies its key as the symbol. With no
            // match, the default pair's key is appended instead.
            sb.Append(OperationItemsLists.LogicalConditionTable
                .FirstOrDefault(x => x.Value == SelectedOperatorType).Key);

            sb.Append("(");

            sb.Append(right);

            sb.Append(")");

            return sb.ToString();
        }
        #endregion

        #region CloneInternal

        /// <summary>
        /// 返回当前类的一个新的实例，新实例的数据拷贝自原实例
        /// </summary>
        protected override IToken CloneInternal()
        {
            // Cloning goes through the dictionary constructor, so the copy shares the same
            // ParentNode and takes its operator from whatever OperatorName the clone dictionary
            // carries.
            return new LogicalConditionOperatorToken(ParentNode, GetCloneDictionary());
        }
        #endregion

        #region GetSaveDictionaryInternal

        /// <summary>
        /// 获得用于保存当前类的内部值的字典
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // The enum value itself is stored, not a string. The dictionary constructor turns it
            // back into the operator by name.
            dictionary.Add("OperatorName", SelectedOperatorType);
        }
        #endregion

        #region ValidateInternal

        /// <summary>
        /// 进行验证检查，验证结果放入errors中
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // Both operand slots are checked even when the first fails, so errors for each missing
            // or wrongly typed operand are collected in one pass.
            ValidateChild(0, ref errors);
            ValidateChild(1, ref errors);
        }

        /// <summary>
        /// 验证子节点信息
        /// </summary>
        /// <param name="index">子节点的下标</param>
        /// <param name="errors">记录错误的集合</param>
        private void ValidateChild(int index, ref IList<ErrorIdentifier> errors)
        {
            // The && chain stops at the first failing check, so the type check runs only after the
            // connection and object-property checks pass. An index past the child count is passed
            // on as null instead of being read.
            if (ValidateChildConnected(ParentNode.Children.Count > index ? ParentNode.Children[index].ToTokenNode() : null, ref errors) &&
                TOAHelper.ValidateObjectProperty(ParentNode.Children[index].ToTokenNode(), ref errors))
            {
                // Accepted operand types come from ValidTypeList, and "Bool, Condition" is passed
                // alongside as the expected-type text.
                TOAHelper.ValidateType(ParentNode.Children[index].ToTokenNode(), ref errors, LogicalConditionOperatorToken.ValidTypeList, "Bool, Condition");
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
