/*
 * Models a self-download action token. Its address, directory, user and password come from the
 * first four child nodes of its parent, while the mode and port number are its own properties. The
 * token can be built from a data dictionary or from a parsed script statement. ToScript writes a
 * six-argument SelfDownload call, and saving stores the four child tokens as nested dictionaries
 * next to the mode and port. Validation checks each of the four children for a connection, a valid
 * object property and an allowed type, and requires the port to be between 1 and 65535.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;

using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class SelfDownloadToken : AbstractActionToken
    {
        #region Variables
        /// <summary>
        /// Build types allowed for each of the four child parameters; ValidateChild passes this
        /// list to ValidateType together with "String".
        /// </summary>
        private static IList<string> ValidTypeList        = new List<string> { "String", "StringProperty", BuildType.IO, BuildType.Numeric, "String"};
        private SelfDownloadMode     mode;
        private int                  portNumber;
        #endregion

        #region Constructor
        public SelfDownloadToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Update to UI properties based on data
            object value;
            // Mode is parsed as an integer and cast, so any number is accepted, including one with
            // no named mode member; for example, "1" becomes (SelfDownloadMode)1.
            if (data.TryGetValue("Mode", out value))
            {
                if (int.TryParse(value.ToString(), out int tempInt))
                {
                    this.Mode = (Interface.SelfDownloadMode) tempInt;
                }
            }

            // A missing or non-numeric port leaves PortNumber at 0, which ValidatePortNumber then
            // reports as out of range.
            if (data.TryGetValue("PortNumber", out value))
            {
                if (int.TryParse(value.ToString(), out int tempInt))
                {
                    this.PortNumber = tempInt;
                }
            }
            this.Type = TokenTypes.SelfDownload;
        }

        public SelfDownloadToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            if (!(node is ExpressionStatementNode))
                throw new System.ArgumentException("node");

            // The first child is the call expression; a statement with no children leaves Mode and
            // PortNumber at their defaults.
            if (node.Children.Count > 0)
            {
                var functionNode = node.Children.First().As<ScriptNode>();
                this.UpdatePropertiesFromNode(functionNode);
            }

            this.Type = TokenTypes.SelfDownload;
        }
        #endregion

        #region Properties

        public SelfDownloadMode Mode
        {
            get { return this.mode; }
            set { this.SetProperty(ref this.mode, value, "Mode"); }
        }

        public int PortNumber
        {
            get { return this.portNumber; }
            set { this.SetProperty(ref this.portNumber, value, "PortNumber"); }
        }
        #endregion

        #region Methods
        public static SelfDownloadToken CreateDefault(TokenNode parentNode)
        {
            IDictionary<string, object> data = new Dictionary<string, object>();
            // Starts in Active mode on port 21, which lies inside the range ValidatePortNumber
            // accepts.
            return new SelfDownloadToken(parentNode, data)
            {
                Mode       = Interface.SelfDownloadMode.Active,
                PortNumber = 21
            };
        }

        public override string ToScript()
        {
            // With fewer than four parameter children, the method returns an empty string instead
            // of a partial call.
            if (this.ParentNode.Children.Count < 4)
                return string.Empty;

            var first  = this.ParentNode
                             .Children.First()
                             .ToTokenNode()?.Token as AbstractToken;

            // A child without a token is written as IdentifierNameNode.DummyString, so the call
            // always keeps six arguments.
            string target = first?.ToScript() ?? Expressions.Names.IdentifierNameNode.DummyString;
            
            var second    = this.ParentNode
                             .Children[1].ToTokenNode()?.Token as AbstractToken;

            string folder = second?.ToScript() ?? Expressions.Names.IdentifierNameNode.DummyString;
           
            var third = this.ParentNode
                            .Children[2].ToTokenNode()?.Token as AbstractToken;


            string user = third?.ToScript() ?? Expressions.Names.IdentifierNameNode.DummyString;
            
            var fourth = this.ParentNode.
                              Children[3]
                              .ToTokenNode()?.Token as AbstractToken;

            string password = fourth?.ToScript() ?? Expressions.Names.IdentifierNameNode.DummyString;

            var builder = new StringBuilder();
            builder.Append("SelfDownload");
            builder.Append("(");
            builder.Append(target);
            builder.Append(", ");
            builder.Append(folder);
            builder.Append(", ");
            builder.Append(user);
            builder.Append(", ");
            builder.Append(password);
            builder.Append(", ");
            // Mode is written as its integer, the form UpdatePropertiesFromNode parses back from
            // argument index 4; for example, mode 1 and port 21 give "SelfDownload(a, b, c, d, 1,
            // 21);".
            builder.Append((int)this.Mode);
            builder.Append(", ");
            builder.Append(this.PortNumber);
            builder.Append(");");
           
            return builder.ToString();
        }

        protected override IToken CloneInternal()
        {
            // The dictionary constructor restores only Mode and PortNumber, and the clone gets the
            // same ParentNode, whose children supply the four parameters.
            return new SelfDownloadToken(this.ParentNode, this.GetSaveDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "SelfDownload");

            // Each index is checked against the child count, and a missing child is saved as an
            // empty dictionary, so all four keys are always written.
            var addressToken    = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            var directoryToken  = this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null;
            var usernameToken   = this.ParentNode.Children.Count > 2 ? this.ParentNode.Children[2].ToTokenNode() : null;
            var passwordToken   = this.ParentNode.Children.Count > 3 ? this.ParentNode.Children[3].ToTokenNode() : null;

            dictionary.Add("Address",       addressToken?.Token?.GetSaveDictionary()    ?? new Dictionary<string,object>());
            dictionary.Add("Directory",     directoryToken?.Token?.GetSaveDictionary()  ?? new Dictionary<string,object>());
            dictionary.Add("Username",      usernameToken?.Token?.GetSaveDictionary()   ?? new Dictionary<string,object>());
            dictionary.Add("Password",      passwordToken?.Token?.GetSaveDictionary()   ?? new Dictionary<string,object>());

            dictionary.Add("Mode", (int)this.Mode);
            dictionary.Add("PortNumber", this.PortNumber);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // The four parameter slots are validated in order, and their errors accumulate in the
            // same list.
            this.ValidateChild(0, ref errors);
            this.ValidateChild(1, ref errors);
            this.ValidateChild(2, ref errors);
            this.ValidateChild(3, ref errors);

            this.ValidatePortNumber(ref errors);

        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // Expects child 1 of the call node to hold the arguments; with fewer than six of them,
            // both properties stay as they are.
            if (node.Children.Count < 2)
                return;

            var parameters = node.Children[1].As<ScriptNode>();

            if (parameters.Children.Count < 6)
                return;

            // Arguments are counted among ScriptNode children only; index 4 is the mode and index
            // 5 the port, the order in which ToScript writes them.
            if (int.TryParse(parameters.Children?.OfType<ScriptNode>().ElementAt(4)?.ToString() ?? string.Empty, out int resultMode))
                this.Mode = (SelfDownloadMode)resultMode;

            if (int.TryParse(parameters.Children?.OfType<ScriptNode>().ElementAt(5)?.ToString() ?? string.Empty, out int resultPortNumber))
                this.PortNumber = resultPortNumber;
        }

        private void ValidateChild(int index, ref IList<ErrorIdentifier> errors)
        {
            // The property check runs only when the connection check returns true, and the type
            // check only when the property check does; an index past the child count passes null
            // to the connection check.
            if(this.ValidateChildConnected(this.ParentNode.Children.Count > index ? this.ParentNode.Children[index].ToTokenNode() : null, ref errors))
                if (this.ParentNode.Children[index].ToTokenNode().ValidateObjectProperty(ref errors))
                    this.ParentNode.Children[index].ToTokenNode().ValidateType(ref errors, ValidTypeList, "String");
        }

        private void ValidatePortNumber(ref IList<ErrorIdentifier> errors)
        {
            // Both bounds are inclusive: 1 and 65535 pass, while 0 and 65536 add the range error.
            if (this.PortNumber < 1 || this.PortNumber > 65535)
            {
                errors.Add(new ErrorIdentifier(Interface.ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "PortNumber", 1, 65535));
            }
        }
        #endregion
    }
}
