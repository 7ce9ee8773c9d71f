namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;

    /// <summary>
    /// Responsible to collect properties to build Launch Control Panel token.
    /// </summary>
    public class LaunchControlPanelOperatorToken : AbstractActionToken
    {
        #region Fields

        /// <summary>
        /// Starts true so a token built from a dictionary without an "AlwaysOnTop" entry keeps the
        /// window on top; the other fields start at their type defaults (false, 0).
        /// </summary>
        private bool alwaysOnTop = true;

        private bool locationOnDesktop;

        private int windowHeight;

        private int windowWidth;

        private int xCoordinate;

        private int yCoordinate;

        #endregion

        #region Constructor/s

        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchControlPanelOperatorToken"/> class
        /// from hash table.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        public LaunchControlPanelOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            bool tempValue;
            // Each key is optional: a missing or unreadable entry leaves the field at its current
            // value rather than resetting it, so a partial dictionary keeps the defaults.
            if (TOAHelper.GetBoolPropertiesFromDictionary("AlwaysOnTop", data, out tempValue))
            {
                this.AlwaysOnTop = tempValue;
            }

            if (TOAHelper.GetBoolPropertiesFromDictionary("LocationOnDesktop", data, out tempValue))
            {
                this.LocationOnDesktop = tempValue;
            }

            int tempIntValue;
            if (TOAHelper.GetIntPropertiesFromDictionary("XCoordinate", data, out tempIntValue))
            {
                this.XCoordinate = tempIntValue;
            }

            if (TOAHelper.GetIntPropertiesFromDictionary("YCoordinate", data, out tempIntValue))
            {
                this.YCoordinate = tempIntValue;
            }

            if (TOAHelper.GetIntPropertiesFromDictionary("WindowWidth", data, out tempIntValue))
            {
                this.WindowWidth = tempIntValue;
            }

            if (TOAHelper.GetIntPropertiesFromDictionary("WindowHeight", data, out tempIntValue))
            {
                this.WindowHeight = tempIntValue;
            }

            // Type is set last, after all properties are read, in each constructor.
            this.Type = TokenTypes.LaunchControlPanelOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchControlPanelOperatorToken"/> class
        /// from script node.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="node">
        /// The node.
        /// </param>
        public LaunchControlPanelOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only an expression statement such as "Launch.ControlPanel(...);" can be parsed into
            // this token; any other node kind is rejected.
            if (!(node is Expressions.Statements.ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            if (node.Children.Count > 0)
            {
                var primaryExpressionNodes = node.Children.First().As<ScriptNode>();
                // Child 0 holds the called name and child 1 the argument list; without an argument
                // list the defaults stay in place.
                if (primaryExpressionNodes.Children.Count > 1)
                {
                    var arguments = primaryExpressionNodes.Children[1].As<ScriptNode>();
                    // All six arguments must be present (more than five nodes); a shorter list
                    // sets none of them, so the values are never half-filled.
                    if (arguments.Children.OfType<ScriptNode>().Count() > 5)
                    {
                        // Argument positions 0 to 5 must match the order ToScript writes them in;
                        // changing one side without the other swaps settings on reload.
                        this.AlwaysOnTop = TOAHelper.GetBoolPropertiesFromNode(arguments, 0);
                        this.LocationOnDesktop = TOAHelper.GetBoolPropertiesFromNode(arguments, 1);
                        this.XCoordinate = TOAHelper.GetIntPropertiesFromNode(arguments, 2);
                        this.YCoordinate = TOAHelper.GetIntPropertiesFromNode(arguments, 3);
                        this.WindowWidth = TOAHelper.GetIntPropertiesFromNode(arguments, 4);
                        this.WindowHeight = TOAHelper.GetIntPropertiesFromNode(arguments, 5);
                    }
                }
            }

            this.Type = TokenTypes.LaunchControlPanelOperator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether is always on top.
        /// </summary>
        public bool AlwaysOnTop
        {
            get
            {
                return this.alwaysOnTop;
            }

            set
            {
                this.SetProperty(ref this.alwaysOnTop, value, "AlwaysOnTop");
            }
        }

        /// <summary>
        /// Gets or sets whether the location is always on desktop.
        /// </summary>
        public bool LocationOnDesktop
        {
            get
            {
                return this.locationOnDesktop;
            }

            set
            {
                this.SetProperty(ref this.locationOnDesktop, value, "LocationOnDesktop");
            }
        }

        /// <summary>
        /// Gets or sets the window height for control panel window.
        /// </summary>
        public int WindowHeight
        {
            get
            {
                return this.windowHeight;
            }

            set
            {
                this.SetProperty(ref this.windowHeight, value, "WindowHeight");
            }
        }

        /// <summary>
        /// Gets or sets the window width for control panel window.
        /// </summary>
        public int WindowWidth
        {
            get
            {
                return this.windowWidth;
            }

            set
            {
                this.SetProperty(ref this.windowWidth, value, "WindowWidth");
            }
        }

        /// <summary>
        /// Gets or sets the X-Coordinate for control panel window.
        /// </summary>
        public int XCoordinate
        {
            get
            {
                return this.xCoordinate;
            }

            set
            {
                this.SetProperty(ref this.xCoordinate, value, "XCoordinate");
            }
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate for control panel window.
        /// </summary>
        public int YCoordinate
        {
            get
            {
                return this.yCoordinate;
            }

            set
            {
                this.SetProperty(ref this.yCoordinate, value, "YCoordinate");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates default Launch Control Panel token.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        public static IToken CreateDefault(TokenNode node)
        {
            var parameters = new Dictionary<string, object>();

            // The dictionary is empty, so the constructor reads nothing and the initializer alone
            // sets the values. Zero width and height are within the validated range.
            var token = new LaunchControlPanelOperatorToken(node, parameters)
                {
                    AlwaysOnTop = true, 
                    LocationOnDesktop = false, 
                    XCoordinate = 0, 
                    YCoordinate = 0, 
                    WindowWidth = 0, 
                    WindowHeight = 0
                };
            return token;
        }

        /// <summary>
        /// The to script.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToScript()
        {
            var scriptBuilder = new StringBuilder();
            scriptBuilder.Append("Launch.ControlPanel");
            scriptBuilder.Append("(");
            // bool appends as "True"/"False" and int as a plain decimal, for example
            // "Launch.ControlPanel(True, False, 0, 0, 640, 480);\n".
            scriptBuilder.Append(this.AlwaysOnTop);
            scriptBuilder.Append(", ");
            scriptBuilder.Append(this.LocationOnDesktop);
            scriptBuilder.Append(", ");
            scriptBuilder.Append(this.XCoordinate);
            scriptBuilder.Append(", ");
            scriptBuilder.Append(this.YCoordinate);
            scriptBuilder.Append(", ");
            scriptBuilder.Append(this.WindowWidth);
            scriptBuilder.Append(", ");
            scriptBuilder.Append(this.WindowHeight);
            scriptBuilder.Append(");\n");
            return scriptBuilder.ToString();
        }

        /// <summary>
        /// Clone launch control panel operator token.
        /// </summary>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Cloning round-trips through the save dictionary, so any property not written in
            // GetSaveDictionaryInternal is lost in the copy.
            return new LaunchControlPanelOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// The get save dictionary internal.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary.
        /// </param>
        /// <param name="needValidationID">
        /// The need Validation ID.
        /// </param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Keys must match the names the dictionary constructor reads; "Type" identifies the
            // block kind in the saved data. The base save dictionary is not added here.
            dictionary.Add("Type", "LaunchControlPanel");
            dictionary.Add("AlwaysOnTop", this.AlwaysOnTop);
            dictionary.Add("LocationOnDesktop", this.LocationOnDesktop);
            dictionary.Add("XCoordinate", this.XCoordinate);
            dictionary.Add("YCoordinate", this.YCoordinate);
            dictionary.Add("WindowWidth", this.WindowWidth);
            dictionary.Add("WindowHeight", this.WindowHeight);
        }

        /// <summary>
        /// To Validate Launch control panel property value.
        /// </summary>
        /// <param name="errors">
        /// The errors.
        /// </param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Width and height must fit 0..65535 (ushort) and X, Y must fit -32768..32767 (short);
            // for example X = 40000 reports an error for "X".
            this.ValidateIntRange(this.WindowWidth, 0, ushort.MaxValue, "Width", ref errors);
            this.ValidateIntRange(this.WindowHeight, 0, ushort.MaxValue, "Height", ref errors);
            this.ValidateIntRange(
                this.XCoordinate, short.MinValue, short.MaxValue, "X", ref errors);
            this.ValidateIntRange(
                this.YCoordinate, short.MinValue, short.MaxValue, "Y", ref errors);
        }

        #endregion
    }
}
