using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Base class for define of THEN and ELSE tokens.
    /// </summary>
    public abstract class AbstractTriggerToken : AbstractToken, ITrigger
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentNode">parent node.</param>
        /// <param name="data">data.</param>
        public AbstractTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // ScriptName goes through the untyped GetData overload while the other keys use typed
            // GetData; all five keys must match the names written in GetSaveDictionaryInternal or
            // a saved token reloads with defaults.
            ScriptName = GetData("ScriptName", data);
            IsCommentAdded = GetData<bool>("IsCommentAdded", data);
            IsCommentOpen = GetData<bool>("IsCommentOpen", data);
            Text = GetData<string>("Text", data);
            CommentWidth = GetData<double>("CommentWidth", data);
        }

        /// <summary>
        /// Builds the token from a ScriptNode; none of the comment fields or ScriptName are set
        /// here, so they keep their default values.
        /// </summary>
        public AbstractTriggerToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
        }

        #region Properties

        /// <summary>
        /// Is it a flow control token. Always true
        /// </summary>
        public override bool IsTrigger => true;

        /// <summary>
        /// Name of a called script (sub flow).
        /// </summary>
        public string ScriptName { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets dictionary with serialization data.
        /// </summary>
        /// <param name="dictionary">dictionary to fill.</param>
        /// <param name="needValidationID">do we need in validation id.</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Base entries are written first; dictionary.Add throws on a duplicate key, so none of
            // the keys below may also be added by the base.
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Text", Text);
            dictionary.Add("IsCommentAdded", IsCommentAdded);
            dictionary.Add("IsCommentOpen", IsCommentOpen);
            dictionary.Add("CommentWidth", CommentWidth);
            // Type is stored beside the comment settings so the token kind can be told apart on
            // load.
            dictionary.Add("Type", Type);
            dictionary.Add("ScriptName", ScriptName);
        }

        protected override bool ValidateConnection(ref IList<ErrorIdentifier> errors)
        {
            // Assumes the parent node is always a TokenNode; any other node type makes this cast
            // throw.
            var parent = ParentNode;
            if (parent.Parent != null)
            {
                // A grandparent with only one child means this branch sits alone and nothing
                // follows it, so a warning is reported and validation fails.
                if (parent.Parent.Children.Count == 1)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTCONNECTED"));
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
