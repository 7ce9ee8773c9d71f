/*
 * Models a blink action whose target is the token held in ParentNode.Children[0] and whose
 * settings are two colors and a speed. The settings are filled either from a parsed script
 * statement or from a saved dictionary. ToScript and GetSaveDictionaryInternal write them back in
 * the same shapes, and CloneInternal copies the token by feeding the save dictionary into the
 * dictionary constructor. Validation checks three things in turn: that a target is connected, that
 * the target is a screen object variable with a color or brush property, and that the property's
 * brush type and color mode agree with the chosen colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
	public sealed class BlinkOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// Backing fields for the public properties; they are written only through SetProperty, so
        /// every change goes through the base class's property-change handling.
        /// </summary>
        private ColorElement color1;
        private ColorElement color2;
        private BlinkSpeed speed;

        #region Constructors

        public BlinkOperatorToken(Interface.Models.ScreenDesign.TOA.TokenNode parentNode, Interface.Models.ScreenDesign.Expression.ScriptNode node)
            : base(parentNode, node)
        {
            // Only an expression statement can be parsed here; any other script node is rejected
            // with an ArgumentException.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException(nameof(node));
            }

            // Expression text editor has a buffer issue when loading script node
            // FunctionCallTemplateToken occurs similar issue, and it's resolved such an approach with the help of deeper knowledge.
            // as temporal, we'll ge the node information from the children node of the children node.

            var targetNode = node.Children.First().As<ScriptNode>().Children[1].As<ScriptNode>();

            // Children 1 to 5 of the call's argument node follow the argument order ToScript
            // writes after the target: flag and value for the first color, flag and value for the
            // second, then the speed.
            SelectedBlink1Color = CreateColorValueFromString(targetNode.Children[1].ToString(), targetNode.Children[2].ToString());
            SelectedBlink2Color = CreateColorValueFromString(targetNode.Children[3].ToString(), targetNode.Children[4].ToString());

            int intValue = 0;
            // If the speed text is not an integer, the speed keeps its field default, which is the
            // enum value cast from 0.
            if (int.TryParse(targetNode.Children[5].ToString(), out intValue))
            {
                SelectedBlinkSpeed = (BlinkSpeed)intValue;
            }

            Type = Interface.TokenTypes.ColorBlinkOperator;
        }

        public BlinkOperatorToken(Interface.Models.ScreenDesign.TOA.TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Absent keys leave the matching property untouched, so a missing Blink1 or Blink2
            // leaves that color null, and HasError then reports true.
            if (data.TryGetValue("Blink1", out IDictionary<string, object> color1) == true)
            {
                this.SelectedBlink1Color = CreateBrushValueFromDictionary(color1);
            }

            if (data.TryGetValue("Blink2", out IDictionary<string, object> color2) == true)
            {
                this.SelectedBlink2Color = CreateBrushValueFromDictionary(color2);
            }

            // Speed is saved as a long, so it is read back as a long and narrowed through int
            // before the enum cast.
            if (data.TryGetValue("BlinkSpeed", out long speed) == true)
            {
                this.SelectedBlinkSpeed = (BlinkSpeed)(int)speed;
            }

            Type = Interface.TokenTypes.ColorBlinkOperator;
        }

        #endregion

        #region Properties

        public static IEnumerable<BlinkSpeed> BlinkSpeeds => Enum.GetValues(typeof(BlinkSpeed)).OfType<BlinkSpeed>();

        /// <summary>
        /// True when there is not exactly one child, when that child carries no token, or when
        /// either color is unset; a null child list counts as an error rather than throwing.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var children = ParentNode.Children;

                if (children == null)
                {
                    return true;
                }

                if (children.Count != 1)
                {
                    return true;
                }

                var tokenNodeChild = children[0].ToTokenNode();

                if (tokenNodeChild.Token == null)
                {
                    return true;
                }

                if (this.SelectedBlink1Color == null || this.SelectedBlink2Color == null)
                {
                    return true;
                }

                return false;
            }
        }

        public override bool IsLocalOnly => true;

        public ColorElement SelectedBlink1Color
        {
            get => this.color1;
            set => this.SetProperty(ref this.color1, value);
        }

        public ColorElement SelectedBlink2Color
        {
            get => this.color2;
            set => this.SetProperty(ref this.color2, value);
        }

        public BlinkSpeed SelectedBlinkSpeed
        {
            get => this.speed;
            set => this.SetProperty(ref this.speed, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The empty dictionary leaves both colors null, so they are set here to color index mode
        /// with values 1 and 2; the speed keeps its default.
        /// </summary>
        public static Interface.Models.ScreenDesign.TOA.IToken CreateDefault(Interface.Models.ScreenDesign.TOA.TokenNode parentNode)
        {
            var result = new BlinkOperatorToken(parentNode, new Dictionary<string, object>());
            result.SelectedBlink1Color = new ColorElement(default, 1) { UseColorId = true };
            result.SelectedBlink2Color = new ColorElement(default, 2) { UseColorId = true };

            return result;
        }

        /// <summary>
        /// Builds one statement of the form Blink(target, flag1, value1, flag2, value2, speed);
        /// with a newline; for example, target script x, both colors in index mode and speed 2 give
        /// Blink(x, True, v1, True, v2, 2); where v1 and v2 are the color values.
        /// </summary>
        public override string ToScript()
        {
            var sb = new System.Text.StringBuilder();

            sb.Append("Blink(");

            // When the first child's token is not an AbstractToken, the target and its trailing
            // separator are left out of the output.
            var child = ParentNode.Children[0].ToTokenNode().Token as AbstractToken;

            if (child != null)
            {
                sb.Append(child.ToScript() + ", ");
            }

            // Invariant formatting prints the flags as True or False and the numbers without
            // culture separators, which is what the constructor's bool.TryParse and int.TryParse
            // read back.
            sb.Append(FormattableString.Invariant($"{SelectedBlink1Color.UseColorId}, {SelectedBlink1Color.Value}, "));
            sb.Append(FormattableString.Invariant($"{SelectedBlink2Color.UseColorId}, {SelectedBlink2Color.Value}, "));
            sb.Append(FormattableString.Invariant($"{(int)SelectedBlinkSpeed});\n"));

            return sb.ToString();
        }

        /// <summary>
        /// Any state not written by GetSaveDictionaryInternal is lost in the clone.
        /// </summary>
        protected override Interface.Models.ScreenDesign.TOA.IToken CloneInternal()
        {
            return new BlinkOperatorToken(this.ParentNode, this.GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "Blink");

            var tokenNodeChild = ParentNode.Children[0].ToTokenNode();
            if (tokenNodeChild.Token != null)
            {
                // An AbstractToken target is stored through its clone dictionary, which honours
                // needValidationID; any other token falls back to its plain save dictionary.
                dictionary["BlinkTarget"] = (tokenNodeChild.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                                            ?? tokenNodeChild.Token.GetSaveDictionary();
            }

            if (this.SelectedBlink1Color != null)
            {
                var color1Dictionary = new Dictionary<string, object>();
                dictionary.Add("Blink1", color1Dictionary);
                color1Dictionary.Add("ColorIndexEnabled", this.SelectedBlink1Color.UseColorId);
                // The color value is widened to long, which is the type
                // CreateBrushValueFromDictionary reads back.
                color1Dictionary.Add("Color", (long)this.SelectedBlink1Color.Value);
            }

            if (this.SelectedBlink2Color != null)
            {
                var color2Dictionary = new Dictionary<string, object>();
                dictionary.Add("Blink2", color2Dictionary);
                color2Dictionary.Add("ColorIndexEnabled", this.SelectedBlink2Color.UseColorId);
                color2Dictionary.Add("Color", (long)this.SelectedBlink2Color.Value);
            }
            
            dictionary["BlinkSpeed"] = (long)this.SelectedBlinkSpeed;
        }

        /// <summary>
        /// The base checks run first. Each later check runs only if the earlier ones passed, so
        /// Children[0] is indexed only after a connected child has been confirmed.
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            if (this.ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors)
                && ValidateColorProperty(ParentNode.Children[0].ToTokenNode(), ref errors))
            {
                this.ValidateColorTypeMatch(ParentNode.Children[0].ToTokenNode(), ref errors);
            }
        }

        /// <summary>
        /// Accepts the variable only when its color property is a BrushValue that is either a color
        /// or a brush; a null or different property fails.
        /// </summary>
        private static bool CheckColorProperty(ScreenObjectVariableToken token)
        {
            if (TOAHelper.GetColorProperty(token) is BrushValue colorProperty &&
                (colorProperty.IsColor || colorProperty.IsBrush))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing ColorIndexEnabled defaults to index mode and a missing Color defaults to 0. In
        /// RGB mode the stored number is unpacked by ToColor and the index is set to -1; in index
        /// mode the number becomes the index and the color stays default.
        /// </summary>
        private static ColorElement CreateBrushValueFromDictionary(IDictionary<string, object> data)
        {
            if (!data.TryGetValue("ColorIndexEnabled", out bool useIndex))
            {
                useIndex = true;
            }

            if (!data.TryGetValue("Color", out long color))
            {
                color = 0;
            }

            if (!useIndex)
            {
                return new ColorElement(ToColor((int)color), -1) { UseColorId = false };
            }
            
            return new ColorElement(default, (int)color) { UseColorId = true };
        }

        /// <summary>
        /// Script counterpart of CreateBrushValueFromDictionary, with the same defaults: unparsable
        /// flag text means index mode and unparsable value text means 0.
        /// </summary>
        private static ColorElement CreateColorValueFromString(string strUseColorIndex, string strColorValue)
        {
            if (!bool.TryParse(strUseColorIndex, out bool useColorID))
            {
                useColorID = true;
            }

            if (!int.TryParse(strColorValue, out int colorValue))
            {
                colorValue = 0;
            }

            if (!useColorID)
            {
                return new ColorElement(ToColor(colorValue), -1) { UseColorId = false };
            }

            return new ColorElement(default, colorValue) { UseColorId = true };
        }

        /// <summary>
        /// Unpacks a 0xRRGGBB integer; for example 0x336699 gives R=0x33, G=0x66, B=0x99. The alpha
        /// channel is set to fully opaque.
        /// </summary>
        private static Color ToColor(int color)
        {
            // The masks keep only the low 24 bits, so 0x7F336699 unpacks to the same 0x33, 0x66,
            // 0x99 as 0x336699.
            var red = (color >> 16) & byte.MaxValue;
            var green = (color >> 8) & byte.MaxValue;
            var blue = (color >> 0) & byte.MaxValue;

            return new Color
            {
                A = byte.MaxValue,
                R = (byte)red,
                G = (byte)green,
                B = (byte)blue
            };
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, each adding at most one error: the
        /// target must be a screen object variable, then pass TOAHelper.ValidateObjectProperty,
        /// then expose a color or brush property.
        /// </summary>
        private static bool ValidateColorProperty(Interface.Models.ScreenDesign.TOA.TokenNode node, ref IList<ErrorIdentifier> errors)
        {
            if (!(node.Token is ScreenObjectVariableToken variable))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALID_CHILDBLOCK"));
                return false;
            }

            if (!TOAHelper.ValidateObjectProperty(node, ref errors))
            {
                return false;
            }

            if (!BlinkOperatorToken.CheckColorProperty(variable))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NO_COLOR_PROPERTY"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both blink colors must use the same mode, index or RGB. Only then is the target's color
        /// property required to be a solid brush whose index mode matches.
        /// </summary>
        private bool ValidateColorTypeMatch(Interface.Models.ScreenDesign.TOA.TokenNode node, ref IList<ErrorIdentifier> errors)
        {
            // validate color values matching.
            if (this.SelectedBlink1Color?.UseColorId != this.SelectedBlink2Color?.UseColorId)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_COLORVALUETYPENOTMATCH"));
                return false;
            }

            // validate matching color value type and the property type.
            var dropdownColor = TOAHelper.GetColorProperty(node.Token as ScreenObjectVariableToken);

            // dialog is fixed as Single Fixed color, any Brush property will have type error except Single color.
            if (dropdownColor != null &&
                dropdownColor.Type != BrushTypes.Solid)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_BRUSHPROPERTYTYPENOTSOLID"));
                return false;
            }

            // Comparing against Blink1 alone is enough, because the first check already made both
            // colors use the same mode.
            if (dropdownColor != null &&
                dropdownColor.IsColorIndex != this.SelectedBlink1Color.UseColorId)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_COLORPROPERTYTYPENOTMATCH"));
                return false;
            }

            return true;
        }

        #endregion
    }
}
