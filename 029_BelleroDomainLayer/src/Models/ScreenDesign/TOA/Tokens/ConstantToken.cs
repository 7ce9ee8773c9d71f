using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// A constant operand of an action block: its type name ("Bool", "Long", "Double", "String",
    /// "Time", ...) and its value as text, saved under "Type" and "Value".
    /// </summary>
    public sealed class ConstantToken : AbstractActionToken
    {
        private string selectedConstantType;
        private string value;

        public ConstantToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            Type = TokenTypes.Constant;
            selectedConstantType = data.TryGetValue("Type", out var type) ? Convert.ToString(type, CultureInfo.InvariantCulture) : "Long";
            value = data.TryGetValue("Value", out var saved) ? Convert.ToString(saved, CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// Builds the constant from a literal of a parsed script: true/false give "Bool", a
        /// string or character literal "String" (without its quotes), a constructor call
        /// Float(x), Time(x), Date(x), TimeOfDay(x) or DateAndTime(x) its type ("Double" for
        /// Float) and argument, any other number "Long" or "Double".
        /// </summary>
        public ConstantToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            Type = TokenTypes.Constant;
            var nodeText = node?.ToString() ?? string.Empty;
            if (node is TrueLiteralExpressionNode || node is FalseLiteralExpressionNode)
            {
                selectedConstantType = "Bool";
                value = nodeText;
            }
            else if (node is StringLiteralExpressionNode || node is CharacterLiteralExpressionNode)
            {
                selectedConstantType = "String";
                value = nodeText.Length > 1 ? nodeText.Substring(1, nodeText.Length - 2) : nodeText;
            }
            else if (node is InvocationExpressionNode && node.Children.Count > 1)
            {
                var name = node.Children[0]?.ToString();
                selectedConstantType = name == "Float" ? "Double" : name;
                value = node.Children[1].Children.Count > 0 ? node.Children[1].Children[0]?.ToString() : string.Empty;
            }
            else
            {
                selectedConstantType = long.TryParse(nodeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) ? "Long" : "Double";
                value = nodeText;
            }
        }

        public string SelectedConstantType
        {
            get { return selectedConstantType; }
            set { SetProperty(ref selectedConstantType, value); }
        }

        public string Value
        {
            get { return value; }
            set { SetProperty(ref this.value, value); }
        }

        public static ConstantToken CreateDefault(TokenNode parent)
        {
            return new ConstantToken(parent, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            switch (SelectedConstantType)
            {
                case "String":
                    return "\"" + Value + "\"";
                case "Bool":
                    return string.Equals(Value, "true", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
                case "Double":
                    // A whole number is written as Float(x), or it would read back as a Long.
                    return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) ? $"Float({Value})" : Value;
                case "Time":
                case "Date":
                case "TimeOfDay":
                case "DateAndTime":
                    return $"{SelectedConstantType}({Value})";
                default:
                    return Value ?? string.Empty;
            }
        }

        protected override IToken CloneInternal()
        {
            return new ConstantToken(ParentNode, GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", SelectedConstantType);
            dictionary.Add("Value", Value);
        }
    }
}
