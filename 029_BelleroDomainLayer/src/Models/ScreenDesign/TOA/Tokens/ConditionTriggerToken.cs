/*
 * Represents a condition trigger in a token tree. It keeps hold delay and deadband settings plus
 * left and right operator strings, and finds its operands by position among the parent node's
 * children: 0 is the target, 1 the left value and 2 the right value. The constructor loads the
 * settings from a key/value dictionary, and GetSaveDictionaryInternal writes the same keys back
 * along with the operand tokens. Validation checks the target's content type and that each operand
 * has an operator, limits bool and string targets to the equality operators, and checks the ranges
 * of the enabled deadband and hold delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class ConditionTriggerToken : AbstractTriggerToken
    {
        private int deadBandValue;
        private int holdDelayValue;
        private bool isDeadBand;
        private bool isHoldDelay;
        private string leftSelectedOperatorType;
        private string rightSelectedOperatorType;

        public ConditionTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Each setting is optional. A missing key, or a value whose ToString does not parse,
            // leaves the field at its default of false or 0, so an empty dictionary gives a token
            // with both features off.
            object value;
            bool flagValue;
            if (data.TryGetValue("IsHoldDelay", out value) && bool.TryParse(value.ToString(), out flagValue))
            {
                this.IsHoldDelay = flagValue;
            }

            if (data.TryGetValue("IsDeadBand", out value) && bool.TryParse(value.ToString(), out flagValue))
            {
                this.IsDeadBand = flagValue;
            }

            int intValue;
            if (data.TryGetValue("HoldDelayValue", out value) && Int32.TryParse(value.ToString(), out intValue))
            {
                this.HoldDelayValue = intValue;
            }

            if (data.TryGetValue("DeadBandValue", out value) && Int32.TryParse(value.ToString(), out intValue))
            {
                this.DeadBandValue = intValue;
            }

            // Operator keys are copied whenever they are present, so a null value stores null
            // rather than any text.
            if (data.TryGetValue("LeftOperator", out value))
            {
                this.LeftSelectedOperatorType = value == null ? null : value.ToString();
            }
            if (data.TryGetValue("RightOperator", out value))
            {
                this.RightSelectedOperatorType = value == null ? null : value.ToString();
            }

            this.Type = TokenTypes.ConditionTrigger;
        }

        public int DeadBandValue
        {
            get
            {
                return this.deadBandValue;
            }

            set
            {
                this.SetProperty(ref deadBandValue, value);
            }
        }

        public int HoldDelayValue
        {
            get
            {
                return this.holdDelayValue;
            }

            set
            {
                this.SetProperty(ref holdDelayValue, value);
            }
        }

        public override bool IsAllowedEmpty
        {
            get { return true; }
        }

        public bool IsDeadBand
        {
            get
            {
                return this.isDeadBand;
            }

            set
            {
                this.SetProperty(ref isDeadBand, value);
            }
        }

        public bool IsHoldDelay
        {
            get
            {
                return this.isHoldDelay;
            }

            set
            {
                this.SetProperty(ref isHoldDelay, value);
            }
        }

        public string LeftSelectedOperatorType
        {
            get
            {
                return this.leftSelectedOperatorType;
            }

            set
            {
                this.SetProperty(ref leftSelectedOperatorType, value);
            }
        }

        public string RightSelectedOperatorType
        {
            get
            {
                return this.rightSelectedOperatorType;
            }

            set
            {
                this.SetProperty(ref rightSelectedOperatorType, value);
            }
        }

        /// <summary>
        /// An empty dictionary means every setting takes its default: no hold delay, no deadband,
        /// both values 0 and both operators null.
        /// </summary>
        public static ConditionTriggerToken CreateDefault(TokenNode parentNode)
        {
           var data = new Dictionary<string, object>();
            var defaultTokenValue = new ConditionTriggerToken(parentNode, data);
            return defaultTokenValue;
        }

        protected override IToken CloneInternal()
        {
            // The copy keeps the same parent node and is rebuilt from a clone dictionary built
            // without validation IDs.
            return new ConditionTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            dictionary.Add("IsHoldDelay", this.IsHoldDelay);
            dictionary.Add("HoldDelayValue", this.HoldDelayValue);
            dictionary.Add("IsDeadBand", this.IsDeadBand);
            dictionary.Add("DeadBandValue", this.DeadBandValue);
            dictionary.Add("LeftOperator", this.LeftSelectedOperatorType);
            dictionary.Add("RightOperator", this.RightSelectedOperatorType);
            // A child slot that is missing or holds no token is left out of the dictionary instead
            // of being written as null.
            var targetNode = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            var constValNode = this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null;
            var rightValueNode = this.ParentNode.Children.Count > 2 ? this.ParentNode.Children[2].ToTokenNode() : null;
            if (targetNode != null && targetNode.Token != null)
            {
                // Tokens derived from AbstractToken are nested through GetCloneDictionary, with
                // needValidationID passed on, and other tokens fall back to GetSaveDictionary.
                dictionary.Add("Target", (targetNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? targetNode.Token.GetSaveDictionary());
            }

            if (constValNode != null && constValNode.Token != null)
            {
                dictionary.Add("LeftValue", (constValNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? constValNode.Token.GetSaveDictionary());
            }

            if (rightValueNode != null && rightValueNode.Token != null)
            {
                dictionary.Add("RightValue", (rightValueNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? rightValueNode.Token.GetSaveDictionary());
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // The operand and operator checks run only when a target is connected at index 0,
            // while the deadband and hold delay checks below run either way unless an earlier
            // return ends validation.
            if (ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                var target = this.ParentNode.Children[0].ToTokenNode().Token;

                // An unsupported target type returns at once, which also skips the deadband and
                // hold delay checks.
                if (!this.ValidateTargetType(target, ref errors))
                {
                    return;
                }

                // A side counts as connected when its child slot holds a token, and as filled when
                // it is connected and also has a non-empty operator.
                var isLeftConstValConnected = this.ParentNode.Children.Count > 1 && this.ParentNode.Children[1].ToTokenNode().Token != null;
                var isLeftFilledValue = isLeftConstValConnected && !string.IsNullOrEmpty(this.LeftSelectedOperatorType);
                var isRightValConnected = this.ParentNode.Children.Count > 2 && this.ParentNode.Children[2].ToTokenNode().Token != null;
                var isRightFilledValue = isRightValConnected && !string.IsNullOrEmpty(this.RightSelectedOperatorType);

                // The right side must be filled unless the left side is filled and the right
                // operator is not ==. For example, a connected left value with > and an empty
                // right side passes. A right operator of == with no right value adds NOTCONNECTED
                // and returns, which skips the deadband and hold delay checks.
                if (!isLeftFilledValue || this.RightSelectedOperatorType == "==")
                {
                    if (!isRightFilledValue)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_CONDITIONBLOCK_NOTCONNECTED"));
                        return;
                    }
                }

                var targetType = TOAHelper.GetBlockContentType(target);

                // The left side is checked only when the right operator is not ==, so with == the
                // left operand and its operator are ignored.
                if (isLeftConstValConnected && this.RightSelectedOperatorType != "==")
                {
                    // A connected side with a blank operator gets only a warning, and the type
                    // match of its value is skipped.
                    if (string.IsNullOrEmpty(this.LeftSelectedOperatorType))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_LEFTOPERATOR_BLANK"));
                    }
                    else if (this.ValidateOperatorType(targetType, "BUILD_ERROR_MESSAGE_INVALID_LEFTOPERATORTYPE", this.LeftSelectedOperatorType, ref errors))
                    {
                        var constValue = this.ParentNode.Children[1].ToTokenNode().Token;
                        TOAHelper.TypeMatchValidation(target, constValue, ref errors);
                    }                    
                }

                // The right side follows the same rules, but it is checked whenever it is
                // connected.
                if (isRightValConnected)
                {
                    if (string.IsNullOrEmpty(this.RightSelectedOperatorType))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_RIGHTOPERATOR_BLANK"));
                    }
                    else if (this.ValidateOperatorType(targetType, "BUILD_ERROR_MESSAGE_INVALID_RIGHTOPERATORTYPE", this.RightSelectedOperatorType, ref errors))
                    {
                        var rightValue = this.ParentNode.Children[2].ToTokenNode().Token;
                        TOAHelper.TypeMatchValidation(target, rightValue, ref errors);
                    }
                }
            }

            // Deadband must be at least 0 and hold delay between 0 and 30, but only while each
            // feature's flag is on, so values of disabled features are never checked.
            if (this.IsDeadBand)
            {
                this.ValidateIntMin(this.DeadBandValue, 0, "Deadband", ref errors);
            }

            if (this.IsHoldDelay)
            {
                this.ValidateIntRange(this.HoldDelayValue, 0, 30, "DelayTime", ref errors);
            }
        }

        /// <summary>
        /// Only restricted target types limit the operator, to == or !=, and any other type lets
        /// every operator pass. Example: a String target with &lt; adds the given error and returns
        /// false, so the caller skips the type match.
        /// </summary>
        private bool ValidateOperatorType(string targetType, string messageKey, string operation, ref IList<ErrorIdentifier> errors)
        {
            if (RestrictValidTypeList.Contains(targetType) && !AllowedOperation.Contains(operation))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, messageKey));
                return false;
            }

            return true;
        }

        private bool ValidateTargetType(IToken target, ref IList<ErrorIdentifier> errors)
        {
            var targetType = TOAHelper.GetBlockContentType(target);
            // A target is supported when its content type appears in either list.
            if (!ValidTypeList.Concat(RestrictValidTypeList).Contains(targetType))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_CONDITIONTRIGGER_NOTSUPPORTED_TYPE"));
                return false;
            }

            return true;
        }

        private static IList<string> AllowedOperation = new List<string>()
        {
            "==",
            "!="
        };

        /// <summary>
        /// Bool and string content types, which allow only the operators in AllowedOperation.
        /// </summary>
        private static IList<string> RestrictValidTypeList = new List<string>()
        {
            "Bool",
            "BoolProperty",
            VariableTypes.BOOL.ToString(),
            "Bool",
            "String",
            "StringProperty",
            VariableTypes.STRING.ToString(),
            VariableTypes.WSTRING.ToString(),
            "String"
        };

        /// <summary>
        /// Numeric, date and time content types, for which ValidateOperatorType accepts any
        /// operator.
        /// </summary>
        private static IList<string> ValidTypeList = new List<string>()
        {
            "Int",
            "IntProperty",
            VariableTypes.INT.ToString(),
            VariableTypes.LINT.ToString(),
            VariableTypes.REAL.ToString(),
            VariableTypes.LREAL.ToString(),
            VariableTypes.UDINT.ToString(),
            VariableTypes.ULINT.ToString(),
            VariableTypes.UINT.ToString(),
            VariableTypes.INT.ToString(),
            VariableTypes.BYTE.ToString(),
            VariableTypes.SINT.ToString(),
            VariableTypes.INT.ToString(),
            VariableTypes.DINT.ToString(),
            VariableTypes.LINT.ToString(),
            VariableTypes.UINT.ToString(),
            VariableTypes.DATE.ToString(),
            VariableTypes.DATE_AND_TIME.ToString(),
            VariableTypes.TIME.ToString(),
            VariableTypes.TIME_OF_DAY.ToString(),
            "Int",
            "Float",
            "Long",
            "Double",
            "Date",
            "DateAndTime",
            "Time",
            "TimeOfDay"
        };
    }
}
