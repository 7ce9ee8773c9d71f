/*
 * Holds the settings of a file-management action token (operation, source and destination storage,
 * two path strings and a conflict policy) and moves them between three forms: a saved dictionary,
 * a parsed script node and generated script text. The dictionary constructor and CreateDefault
 * build the token directly. The script-node constructor reads the arguments of an expression
 * statement back by position. ToScript writes eight comma-separated arguments in an order that
 * UpdatePropertiesFromNode depends on, and it also takes script from the first two child nodes of
 * the parent, which serve as source and destination inputs. ValidateInternal checks those two
 * children and the storage pair, and CloneInternal copies through the dictionary form.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ErrorLevels = Bellero.DomainLayer.Interface.ErrorLevels;
using TokenTypes = Bellero.DomainLayer.Interface.TokenTypes;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    ///     Model class for File Management Operator Token.
    /// </summary>
    public class FileManagementOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// CanvasWidth is not written by GetSaveDictionaryInternal and is not read by either public
        /// constructor, so its value exists only on this instance.
        /// </summary>
        private int _canvasWidth;
        private FileManagementOperations _selectedOperation;
        private FileManagementStorageTypes _sourceStorage;
        private string _sourcePath;
        private FileManagementStorageTypes _destinationStorage;
        private string _destinationPath;
        private FileManagementActionsOnConflict _whenConflict;

        /// <summary>
        ///     Parameterized constructor.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        /// <param name="data">The data dictionary object.</param>
        public FileManagementOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // Each enum is read from its string form. A missing key, a name that does not parse,
            // or a non-string value (the as cast yields null, so TryParse fails) leaves the field
            // at its enum default.
            if (data.TryGetValue("Operation", out var selectedOperation) &&
                Enum.TryParse(selectedOperation as string, out FileManagementOperations tempOperation))
            {
                SelectedOperation = tempOperation;
            }

            if (data.TryGetValue("SourceStorage", out var sourceStorage) &&
                Enum.TryParse(sourceStorage as string, out FileManagementStorageTypes tempSourceStorage))
            {
                SourceStorage = tempSourceStorage;
            }

            if (data.TryGetValue("DestinationStorage", out var destinationStorage) &&
                Enum.TryParse(destinationStorage as string, out FileManagementStorageTypes tempDestinationStorage))
            {
                DestinationStorage = tempDestinationStorage;
            }

            if (data.TryGetValue("WhenConflict", out var whenConflict) &&
                Enum.TryParse(whenConflict as string, out FileManagementActionsOnConflict tempWhenConflict))
            {
                WhenConflict = tempWhenConflict;
            }

            // The paths are stored without parsing. A value that is not a string becomes null
            // through the as cast, and a missing key leaves the path null.
            if (data.TryGetValue("SourcePath", out var sourcePath))
            {
                SourcePath = sourcePath as string;
            }
            if (data.TryGetValue("DestinationPath", out var destinationPath))
            {
                DestinationPath = destinationPath as string;
            }
            // All three constructors assign the same token type, whatever form the token was built
            // from.
            Type = TokenTypes.FileManagement;
        }

        /// <summary>
        ///     Private parameterized constructor.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        private FileManagementOperatorToken(TokenNode parentNode)
            : base(parentNode,new Dictionary<string, object>())
        {
            // Every setting keeps its enum default or null here; CreateDefault fills them in
            // afterwards.
            Type = TokenTypes.FileManagement;
        }

        /// <summary>
        ///     Parameterized constructor.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        /// <param name="node">The Script Node that used for updates.</param>
        public FileManagementOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            // The node must be an expression statement whose first child is a script node. Any
            // other node type, or one with no children, makes internalNode null and the
            // constructor throws.
            var internalNode = (node as ExpressionStatementNode)?.Children.FirstOrDefault()?.As<ScriptNode>();
            if (internalNode == null)
            {
                throw new ArgumentOutOfRangeException(nameof(node),
                    "The value of node is either not expression node or does not have any child with type script node");
            }

            // If the nested structure is shorter than expected, UpdatePropertiesFromNode returns
            // early and the settings keep their defaults instead of throwing.
            UpdatePropertiesFromNode(internalNode);
            Type = TokenTypes.FileManagement;
        }

        #region Properties
        /// <summary>
        ///     Selected Operation property that holds current value.
        /// </summary>
        public FileManagementOperations SelectedOperation
        {
            get
            {
                return _selectedOperation;
            }

            set
            {
                this.SetProperty(ref _selectedOperation, value, nameof(SelectedOperation));
            }
        }

        /// <summary>
        ///     Source storage property that holds current value.
        /// </summary>
        public FileManagementStorageTypes SourceStorage
        {
            get
            {
                return _sourceStorage;
            }

            set
            {
                this.SetProperty(ref _sourceStorage, value, nameof(SourceStorage));
            }
        }

        /// <summary>
        ///     SourcePath property that holds current value.
        /// </summary>
        public string SourcePath
        {
            get
            {
                return _sourcePath;
            }

            set
            {
                this.SetProperty(ref _sourcePath, value, nameof(SourcePath));
            }
        }

        /// <summary>
        ///     DestinationStorage property that holds current value.
        /// </summary>
        public FileManagementStorageTypes DestinationStorage
        {
            get
            {
                return _destinationStorage;
            }

            set
            {
                this.SetProperty(ref _destinationStorage, value, nameof(DestinationStorage));
            }
        }

        /// <summary>
        ///     DestinationPath property that holds current value.
        /// </summary>
        public string DestinationPath
        {
            get
            {
                return _destinationPath;
            }

            set
            {
                this.SetProperty(ref _destinationPath, value, nameof(DestinationPath));
            }
        }

        /// <summary>
        ///     WhenConflict property that holds current value.
        /// </summary>
        public FileManagementActionsOnConflict WhenConflict
        {
            get { return _whenConflict;}
            set { this.SetProperty(ref _whenConflict, value, nameof(WhenConflict)); }
        }

        /// <summary>
        ///     CanvasWidth property that holds current value.
        /// </summary>
        public int CanvasWidth
        {
            get
            {
                return _canvasWidth;
            }

            set
            {
                this.SetProperty(ref _canvasWidth, value, nameof(CanvasWidth));
            }
        }
        #endregion Properties

        #region methods
        /// <summary>
        /// create default Operation.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        /// <returns>Return new instance of FileManagementOperatorToken.</returns>
        public static FileManagementOperatorToken CreateDefault(TokenNode parentNode)
        {
            // The object initializer sets Local as the source and External as the destination, so
            // a fresh token passes the same-storage check in ValidateInternal. Copy, Local,
            // External and Ignore are also the fallbacks used by UpdatePropertiesFromNode.
            var operatorToken = new FileManagementOperatorToken(parentNode)
            {
                SourceStorage = FileManagementStorageTypes.Local,
                DestinationStorage = FileManagementStorageTypes.External,
                SelectedOperation = FileManagementOperations.Copy,
                WhenConflict = FileManagementActionsOnConflict.Ignore
            };
            return operatorToken;
        }

        /// <summary>
        /// Converts FilemanagementOperatorToken values into script.
        /// </summary>
        /// <returns>Returns the formatted script.</returns>
        public override string ToScript()
        {
            // Child 0 supplies the source path and child 1 the destination path; when the parent,
            // the child or its token is missing, the dummy identifier is written in its place so
            // the argument count stays fixed.
            string sourcePath = ((ParentNode?.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;
            string destinationPath = ((ParentNode?.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            // For a default token with null paths and no children, the output is
            // File.Management(Copy, Local, , External, , D, D, Ignore); followed by a newline,
            // where D is the dummy identifier.
            var script = new StringBuilder();
            script.Append("File.Management");
            script.Append("(");
            // Enum values are appended by name, which UpdatePropertiesFromNode later parses back
            // with Enum.TryParse.
            script.Append(SelectedOperation);
            script.Append(", ");
            script.Append(SourceStorage);
            script.Append(", ");
            // A null SourcePath or DestinationPath appends nothing, which leaves an empty argument
            // between the commas but keeps every later argument at its position.
            script.Append(SourcePath);
            script.Append(", ");
            script.Append(DestinationStorage);
            script.Append(", ");
            script.Append(DestinationPath);
            script.Append(", ");
            script.Append(sourcePath);
            script.Append(", ");
            script.Append(destinationPath);
            script.Append(", ");
            script.Append(WhenConflict);
            script.Append(");\n");
            return script.ToString();
        }
        #endregion methods

        #region protected and private methods

        /// <summary>
        ///     Method to clone the current object.
        /// </summary>
        /// <returns> returns cloned IToken instance.</returns>
        protected override IToken CloneInternal()
        {
            // The clone is built by turning this token into its dictionary form and passing that
            // to the dictionary constructor. The settings restored here are therefore only those
            // stored under keys that constructor reads.
            return new FileManagementOperatorToken(ParentNode,
                GetCloneDictionary(false));
        }

        /// <summary>
        ///     method to get dictionary of the current object.
        /// </summary>
        /// <param name="dictionary">resource array dictionary.</param>
        /// <param name="needValidationID">need validation id</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The parent node must have at least two children; their order is the same as in
            // ToScript, source first and destination second.
            var sourcePathToken = ParentNode.Children[0].ToTokenNode();
            var destPathToken = ParentNode.Children[1].ToTokenNode();
            dictionary.Add("Type", "FileManagement");
            dictionary.Add("Operation", SelectedOperation.ToString());
            dictionary.Add("SourceStorage", SourceStorage.ToString());
            dictionary.Add("DestinationStorage", DestinationStorage.ToString());
            dictionary.Add("WhenConflict", WhenConflict.ToString());
            // A child without a token adds no key, so loading that dictionary leaves the matching
            // path null.
            if (sourcePathToken.Token != null)
            {
                // The SourcePath and DestinationPath keys hold the child token's own dictionary,
                // not the SourcePath and DestinationPath strings. An AbstractToken child supplies
                // its clone dictionary using needValidationID; any other token supplies its save
                // dictionary.
                dictionary.Add("SourcePath", (sourcePathToken.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? sourcePathToken.Token.GetSaveDictionary());
            }
            if (destPathToken.Token != null)
            {
                dictionary.Add("DestinationPath", (destPathToken.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? destPathToken.Token.GetSaveDictionary());
            }
        }

        /// <summary>
        ///     Validations updates.
        /// </summary>
        /// <param name="errors">A list of ErrorIdentifiers.</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // The base checks run first, and each check below adds to the same error list.
            base.ValidateInternal(ref errors);

            // The checks are joined with && so that each runs only when the previous one returned
            // true. The read/write property check therefore applies only to a connected,
            // object-property child whose type is in ValidTypeList. The source child is at index
            // 0.
            if (ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors) && TOAHelper.ValidateObjectProperty(ParentNode.Children[0].ToTokenNode(), ref errors) &&
                TOAHelper.ValidateType(ParentNode.Children[0].ToTokenNode(), ref errors, ValidTypeList, "String"))
            {
                TOAHelper.ValidateReadWriteProperty(ParentNode.Children[0].ToTokenNode().Token, ref errors);
            }

            // The same chain of checks, applied to the destination child at index 1.
            if (ValidateChildConnected(ParentNode.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null, ref errors) && TOAHelper.ValidateObjectProperty(ParentNode.Children[1].ToTokenNode(), ref errors) &&
                TOAHelper.ValidateType(ParentNode.Children[1].ToTokenNode(), ref errors, ValidTypeList, "String"))
            {
                TOAHelper.ValidateReadWriteProperty(ParentNode.Children[1].ToTokenNode().Token, ref errors);
            }

            // Source and destination must use different storage types. For example, Local to Local
            // adds an ERROR, while the CreateDefault pair Local to External passes.
            if (SourceStorage == DestinationStorage)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_STORAGE"));
            }

            // SelectedOperation is converted to its name and compared, so this applies only when
            // the name is exactly Delete. It is reported at Warning level, not ERROR.
            if (Enum.TryParse(SelectedOperation.ToString(), out FileManagementOperations operation) && operation.ToString() == "Delete")
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_ERROR_MESSAGE_Validate_Delete_Storage"));
            }

            TypeMatchValidation(ref errors);
        }

        /// <summary>
        ///     Update Properties From Node
        /// </summary>
        /// <param name="node">Script Node</param>
        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // Each guard returns without changing anything, so a shallow node leaves the token
            // with the values it already had.
            if (node.Children.Count <= 0)
            {
                return;
            }
            var internalNode = node.Children.First().As<ScriptNode>();

            if (internalNode.Children.Count <= 1)
            {
                return;
            }

            // The second child of the first child holds the call's arguments, indexed in the order
            // ToScript writes them.
            var secondNode = internalNode.Children[1].As<ScriptNode>();

            // At least six script-node arguments are required; indexes 0 to 4 are read below,
            // and index 7 only when present.
            if (secondNode.Children.OfType<ScriptNode>().Count() <= 5)
            {
                return;
            }
            // Each enum argument is parsed by name. An unparsable value falls back to the
            // CreateDefault value, so a bad operation name becomes Copy rather than the enum
            // default.
            SelectedOperation = Enum.TryParse(TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(secondNode, 0)), out FileManagementOperations operation) ? operation : FileManagementOperations.Copy;
            SourceStorage = Enum.TryParse(TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(secondNode, 1)), out FileManagementStorageTypes storageType) ? storageType : FileManagementStorageTypes.Local;
            // Unlike the enums, the path strings have no fallback and are taken as returned by the
            // parser helpers.
            SourcePath = TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(secondNode, 2));
            DestinationStorage = Enum.TryParse(TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(secondNode, 3)), out storageType) ? storageType : FileManagementStorageTypes.External;
            // The conflict policy is read only when more than seven script-node arguments are
            // present. With six or seven, it falls back to Ignore.
            WhenConflict = secondNode.Children.OfType<ScriptNode>().Count() > 7 && Enum.TryParse(TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(secondNode, 7)), out FileManagementActionsOnConflict conflictAction) ? conflictAction : FileManagementActionsOnConflict.Ignore;
            // Index 7 is read as the conflict policy and index 4 as the destination path, matching
            // the order ToScript writes.
            DestinationPath = TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(secondNode, 4));
        }

        /// <summary>
        /// Lists the type names accepted for both path children; the checks in ValidateInternal
        /// also pass String as the expected type.
        /// </summary>
        private static IList<string> ValidTypeList = new List<string> { "String", "StringProperty", BuildType.List };
        #endregion protected and private methods
    }
}
