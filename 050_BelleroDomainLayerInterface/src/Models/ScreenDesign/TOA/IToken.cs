namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    /// <summary>Interface IToken</summary>
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.SharedInterfaces.Interfaces;

    using System.Collections.Generic;

    /// <summary>
    /// One logic token on a screen. It has a position, a parent node and validation state, and it
    /// serializes through dictionaries.
    /// </summary>
    public interface IToken : IDictionarySerializer
    {
        /// <summary>Gets a value indicating whether this instance has error.</summary>
        /// <value><c>true</c> if this instance has error; otherwise, <c>false</c>.</value>
        bool HasError { get; }

        /// <summary>is allowed empty</summary>
        bool IsAllowedEmpty { get; }

        /// <summary>Gets a value indicating whether this instance is local only.</summary>
        /// <value><c>true</c> if this instance is local only; otherwise, <c>false</c>.</value>
        bool IsLocalOnly { get; }

        /// <summary>Gets a value indicating whether this instance is trigger.</summary>
        /// <value><c>true</c> if this instance is trigger; otherwise, <c>false</c>.</value>
        bool IsTrigger { get; }

        /// <summary>Gets or sets the left.</summary>
        /// <value>The left.</value>
        double Left { get; set; }

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>Gets a value indicating whether [need save binding data].</summary>
        /// <value><c>true</c> if [need save binding data]; otherwise, <c>false</c>.</value>
        bool NeedSaveBindingData { get; }

        /// <summary>Gets or sets the parent node.</summary>
        /// <value>The parent node.</value>
        TokenNode ParentNode { get; set; }

        /// <summary>
        /// Parsed script behind the token. Tokens that carry no script may leave it unset.
        /// </summary>
        ScriptNode ScriptNode { get; }

        /// <summary>
        /// Skip stack action on token execution.
        /// </summary>
        bool SuppressStack { get; set; }

        /// <summary>Gets or sets the token identifier.</summary>
        /// <value>The token identifier.</value>
        int TokenId { get; set; }

        /// <summary>Gets or sets the top.</summary>
        /// <value>The top.</value>
        double Top { get; set; }

        /// <summary>Gets or sets the type.</summary>
        /// <value>The type.</value>
        TokenTypes Type { get; set; }

        /// <summary>Gets or sets the validation ID.</summary>
        /// <value>The validation ID.</value>
        string ValidationID { get; set; }

        /// <summary>Clones this instance.</summary>
        /// <returns>Cloned instance.</returns>
        IToken Clone();

        /// <summary>Gets the binding identifier.</summary>
        /// <returns>Returns binding id of current token.</returns>
        string GetBindingID();

        /// <summary>Gets the binding save dictionary.</summary>
        /// <returns>Returns binding save dictionary.</returns>
        IDictionary<string, object> GetBindingSaveDictionary();

        /// <summary>Handles the children clone.</summary>
        /// <param name="node">The node.</param>
        /// <param name="parent">The parent.</param>
        void HandleCloneChildren(TokenNode node, ref TokenNode parent);

        /// <summary>Handles the children delete handling.</summary>
        /// <param name="node">The parent node for token node serialization.</param>
        /// <param name="parent">The parent token node.</param>
        /// <param name="index">Removed token index.</param>
        void HandleDeleteChildren(TokenNode node, ref TokenNode parent, int index);

        /// <summary>Will update the validation error if token has moved to another screen</summary>
        void UpdateValidationScreenId();

        /// <summary>Validates the token.</summary>
        /// <returns>bool</returns>
        bool Validate(bool isBuild = true, ErrorLevels? filter = null);

        /// <summary>
        /// Returns error identifiers for the whole block, where Validate above returns a single
        /// bool.
        /// </summary>
        IEnumerable<ErrorIdentifier> ValidateBlock();
    }
}
