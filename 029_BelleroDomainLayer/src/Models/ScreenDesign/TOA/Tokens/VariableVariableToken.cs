/*
 * Represents an expression token that refers to a variable, either directly by name or indirectly
 * through a parsed expression held in indirectNode, and keeps its numeric Id, display name and
 * binding source in step with the variable service. Construction reads either a saved dictionary
 * or a parsed ScriptNode, resolves Id and the indirect flag, takes Target from any stored binding
 * source, and subscribes to variable events whose tokens UnsubscribeEvents later releases. Rename,
 * remove, folder, type-name, id and import events rewrite selectedObjectName, often adding the
 * "[undefined]" prefix when the variable no longer resolves, and then raise a name-change
 * notification. Saving writes Id, Indirect, TargetNode and VariableName, and validation checks
 * folders, undefined indirect elements, element types and array parents.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Logging;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    #region public methods...
    /// <summary>
    /// Variable Token
    /// </summary>
    /// <remarks>
    /// @Variable.ControllerTags["Var_Cntl1".Value].Status == @Variable.User_BOOL().Value
    /// </remarks>
    public sealed class VariableVariableToken : VariableToken<VariableModifiedBindingEvent, VariableRemoveBindingEvent>
    {
        #region data memebers...

        /// <summary>
        /// Subscription token for VariableFolderRenamedEvent; this and the other token fields are
        /// set in InitializeAdditionalEvent, stay null when ServiceEventHandler is null, and are
        /// released in UnsubscribeEvents.
        /// </summary>
        private IEventSubscriptionToken folderNameChangedEventToken;

        private IEventSubscriptionToken idChangedEventToken;

        private IEventSubscriptionToken invalidRenameEventToken;

        /// <summary>
        /// Parsed tree of the indirect expression. It is set from the saved TargetNode entry, from
        /// the node itself in InitializeFromNode for undefined indirect tokens, or by
        /// UpdateIdAndIndirect, which clears it for direct names; every name lookup for an indirect
        /// token goes through TOAHelper.GetDefaultNameIndirect on this tree.
        /// </summary>
        private ScriptNode indirectNode;

        private IEventSubscriptionToken typeNameChangedEventToken;

        private IEventSubscriptionToken variableImportCompleteEventToken;

        private IEventSubscriptionToken variableTypeChangedBindingToken;

        #endregion

        #region constructors...

        /// <summary>
        /// Builds the token from a saved dictionary. InitializeFromData runs first so that Id,
        /// IsIndirect and indirectNode exist before the fallbacks below read them, and ValidateAll
        /// runs last, once Id, Target and the indirect tree are settled.
        /// </summary>
        public VariableVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.VariableVariable;
            InitializeFromData(data);

            // -1 marks an unresolved id, which is also what GetSaveDictionaryInternal writes for
            // undefined tokens, so a name lookup through GetVariable is tried; if it finds
            // nothing, Id stays -1.
            if (Id == -1)
            {
                var variable = GetVariable();

                if (variable != null)
                {
                    Id = variable.Id;
                }
            }

            // A binding stored for this screen wins: its element path without the last segment
            // becomes Target. Only when there is no binding, and the token is indirect but not
            // undefined, is the current name reparsed, which also replaces indirectNode.
            var sourceName = GetSourceNameFromBinding();

            if (!string.IsNullOrEmpty(sourceName))
            {
                Target = sourceName;
            }
            else
            {
                if (IsIndirect && !IsUndefined)
                {
                    UpdateIdAndIndirect(selectedObjectName);
                }
            }

            // Reparses the token's own script to refresh Id for indirect tokens; UpdateIndirectId
            // keeps the previous Id when the lookup gives 0 or less.
            if (IsIndirect)
            {
                UpdateIndirectId();
            }

            InitializeAdditionalEvent();
            ValidateAll();
        }

        /// <summary>
        /// Builds the token from an already parsed node. Unlike the dictionary constructor, it does
        /// not retry a name lookup for Id, does not refresh indirect ids and does not call
        /// ValidateAll.
        /// </summary>
        public VariableVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            Type = TokenTypes.VariableVariable;
            InitializeFromNode(node);

            var sourceName = GetSourceNameFromBinding();

            if (!string.IsNullOrEmpty(sourceName))
            {
                Target = sourceName;
            }

            InitializeAdditionalEvent();
        }

        #endregion

        #region properties...

        /// <summary>
        /// An empty display name or an undefined state counts as an error; for indirect tokens the
        /// SelectedObjectName getter below is evaluated, so the check also reflects whether the
        /// indirect element still exists.
        /// </summary>
        public override bool HasError => string.IsNullOrEmpty(SelectedObjectName) || IsUndefined;

        /// <summary>
        /// Id of the referenced variable in the variable service; -1 means unresolved, and several
        /// event handlers set 0 when a lookup by name finds nothing.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets a value indicating whether the variable is an array.
        /// Used to verify if @Variable.ControllerTags["Var_Cntl1"].Value is valid with a NoneType parent.
        /// </summary>
        public bool IsArrayParent
        {
            // Resolves the name as GetVariable does, the default name of indirectNode for indirect
            // tokens and Target otherwise, and reports false when the service, the variable or its
            // list is missing.
            get
            {
                string variableName = string.Empty;
                if (IsIndirect)
                {
                    variableName = TOAHelper.GetDefaultNameIndirect(indirectNode);
                }
                else
                {
                    variableName = Target;
                }

                return Service?.VariableService?.FindByName(variableName)?.ArrayEnabled ?? false;
            }
        }

        /// <summary>
        /// Set from the saved "Indirect" entry and recomputed from parsed text by
        /// UpdateIdAndIndirect, InitializeFromNode and GetIndividualVariables.
        /// </summary>
        public bool IsIndirect { get; set; }

        /// <summary>
        /// All variables of the service as property objects, or an empty list when the service or
        /// its list is null; rename handlers search this list by FullName.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects =>
            Service?.VariableService?.Variables?.Select(x => (IPropertyObject)x) ?? new List<IPropertyObject>();

        protected override string Namespace => "@Variable";

        protected override string TypeString => "Variable";

        #endregion

        #region public methods...

        public override string SelectedObjectName
        {
            // For indirect tokens the name is rebuilt on every read from indirectNode, with
            // namespace and variable prefix stripped, and written to the backing field. When the
            // default name of the tree no longer finds a variable and the token is not already
            // undefined, the "[undefined]" prefix is added, so a later read of the field also sees
            // it.
            get
            {
                if (IsIndirect)
                {
                    selectedObjectName = TOAHelper.GetNameWithoutNamespace(this.indirectNode).RemoveVariablePrefix();

                    var variable = TOAHelper.GetDefaultNameIndirect(indirectNode);
                    var variableObject = Service?.VariableService?.FindByName(variable);

                    if (variableObject == null && !IsUndefined)
                    {
                        selectedObjectName = "[undefined]" + selectedObjectName;
                    }

                    return selectedObjectName;
                }
                else
                {
                    return base.SelectedObjectName;
                }
            }

            // Only a real change reparses the name: UpdateIdAndIndirect recomputes IsIndirect, Id
            // and indirectNode before the field is stored and the change is raised with the old
            // and new values.
            set
            {
                if (!string.Equals(selectedObjectName, value))
                {
                    var oldValue = selectedObjectName;
                    UpdateIdAndIndirect(value);
                    selectedObjectName = value;
                    this.OnPropertyChanged(nameof(SelectedObjectName), oldValue, value, false);
                }
            }
        }

        /// <summary>
        /// Looked up by Id on every read; GetStructTypeName follows array children down to the
        /// element type.
        /// </summary>
        public string StructTypeName => GetStructTypeName(Id);

        /// <summary>
        /// Null when no variable has this Id.
        /// </summary>
        public string VariableType => GetVariableType(Id);

        /// <summary>
        /// Goes through the dictionary constructor with TOAHelper's default dictionary, so
        /// resolution, event subscription and validation all happen here as well.
        /// </summary>
        public static VariableVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var dict = TOAHelper.CreateDefaultDictionary();
            return new VariableVariableToken(service, parentNode, dict, rootObject);
        }

        public IList<string> GetIndividualVariables(string expression)
        {
            var variableNames = new List<string>();
            var parser = ExpressionParser.CreateParser(false);
            var rootNode = parser.Parse(this.Service, this.rootObject, expression);

            IsIndirect = TOAHelper.IsIndirectVariable(rootNode);
            Id = TOAHelper.GetVariableIdFromNode(this.Service.VariableService, rootNode, IsIndirect);

            ScriptNode indirectRoot = null;
            if (IsIndirect)
            {
                indirectRoot = parser.Parse(this.Service, this.rootObject, "@Variable." + expression);
            }

            var allNode = indirectRoot?.Flatten() ?? new List<IdentifierNameNode>();

            // Variable identifiers add their expression text; dotted variable member accesses add
            // each segment, so "A.B" adds "A" and "B".
            foreach (ScriptNode node in allNode)
            {
                if (node is IdentifierNameNode identifierNameNode && 
                    identifierNameNode.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
                {
                    variableNames.Add(identifierNameNode.Expression);
                }
                else if (node is VariableSimpleMemberAccessExpressionNode variableSimpleMember &&
                         variableSimpleMember.Expression.Contains('.'))
                {
                    variableNames.AddRange(variableSimpleMember.Expression.Split('.'));
                }
            }

            return variableNames;
        }

        /// <summary>
        /// Releases all resources which loaded VariableService event handlers
        /// </summary>
        /// <seealso cref="Token.InitializeEvent"/>
        /// <seealso cref="Token.InitializeAdditionalEvent"/>
        public override void UnsubscribeEvents()
        {
            // Releases the base subscriptions first, then the six held here; each field is passed
            // by reference, so the field itself is handed to UnsubscribeEventToken.
            base.UnsubscribeEvents();

            UnsubscribeEventToken(ref this.idChangedEventToken);
            UnsubscribeEventToken(ref this.folderNameChangedEventToken);
            UnsubscribeEventToken(ref this.typeNameChangedEventToken);
            UnsubscribeEventToken(ref this.variableTypeChangedBindingToken);
            UnsubscribeEventToken(ref this.variableImportCompleteEventToken);
            UnsubscribeEventToken(ref this.invalidRenameEventToken);
        }

        #endregion

        #region protected methods...
        /// <summary>
        /// Drops this instance's subscriptions and builds a new token from the clone dictionary
        /// through the dictionary constructor, which subscribes its own handlers and validates
        /// again.
        /// </summary>
        protected override IToken CloneInternal()
        {
            UnsubscribeEvents();
            return new VariableVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
        }

        /// <summary>
        /// Adds this token's entries after the base ones; "Id", "Indirect" and "TargetNode" are the
        /// keys InitializeFromData reads back on load.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // Undefined tokens are saved with Id -1, which the dictionary constructor treats as
            // unresolved and retries by name.
            dictionary.Add("Id", IsUndefined ? -1 : Id);
            dictionary.Add("Indirect", IsIndirect);

            if (this.indirectNode != null)
            {
                // The indirect tree is saved as its own dictionary and reparsed by
                // InitializeFromData.
                dictionary.Add("TargetNode", this.indirectNode.GetSaveDictionary());
            }

            // Only a resolved variable adds VariableName and refreshes the binding object through
            // CreateBindingObj.
            if (GetSelectedObject() is IVariable variable)
            {
                dictionary.Add("VariableName", variable.FullName);

                CreateBindingObj();
            }
        }

        /// <summary>
        /// Looks up this token's binding on the root screen and returns the bound element path
        /// without its last segment, or an empty string when there is no name, no root screen, no
        /// binding or no Source entry. Example: an element name "Folder.Var.Value" splits into
        /// three parts, the last is removed, and "Folder.Var" is returned.
        /// </summary>
        protected override string GetSourceNameFromBinding()
        {
            if (!string.IsNullOrEmpty(this.SelectedObjectName) && this.RootScreenModel != null)
            {
                var screenId = this.RootScreenModel.Id;
                var screenType = this.RootScreenModel.Identifier;

                // Popup screens query the binding service with the Screen type name.
                if (screenType == ScreenDesignItemType.Popup.ToString())
                {
                    screenType = ScreenDesignItemType.Screen.ToString();
                }

                var bindingData = Service?.BindingService?.GetBindingSource(screenId,
                    screenType, this.GetBindingID(), TypeString);

                if (bindingData?.Count > 0 && bindingData.ContainsKey("Source"))
                {
                    var source = Service.BindingService.CreateBindingSource(GetBindingTypeName(),
                        bindingData["Source"] as IDictionary<string, object>);

                    // Synchronize runs before the element name or resolved expression is read from
                    // the source.
                    source?.Synchronize();

                    List<string> elements;

                    // Indirect sources give their resolved expression string; any other source
                    // gives its element name.
                    if (source is IVariableIndirectBindingSource)
                    {
                        elements = (source as IVariableIndirectBindingSource).ResolvedExpressionString().Split('.')?.ToList();
                    }
                    else
                    {
                        elements = source?.ElementName?.Split('.')?.ToList();
                    }

                    // LastIndexOf of the last element is always the final position, so exactly the
                    // last segment is removed; when elements is null nothing is removed and the
                    // join of an empty list gives an empty string.
                    elements?.RemoveAt(elements?.LastIndexOf(elements?.LastOrDefault() ?? string.Empty) ?? 0);

                    return string.Join(".", elements ?? new List<string>());
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Subscribes to the variable events of the service; each handler only forwards to an
        /// update method in this class, and the returned tokens are stored in fields for
        /// UnsubscribeEvents.
        /// </summary>
        protected override void InitializeAdditionalEvent()
        {
            base.InitializeAdditionalEvent();

            idChangedEventToken = ServiceEventHandler?.Subscribe<VariableIdChangedBindingEvent>((VariableIdChangedBindingEvent x) =>
            {
                UpdateSourceOnIdChanged(x);
            });

            folderNameChangedEventToken = ServiceEventHandler?.Subscribe<VariableFolderRenamedEvent>((x) =>
            {
                UpdateSourceOnFolderNameChanged(x);
            });

            typeNameChangedEventToken = ServiceEventHandler?.Subscribe<VariableTypeNameChangedEvent>((x) =>
            {
                UpdateSourceOnTypeNameChanged(x);
            });

            this.variableTypeChangedBindingToken = ServiceEventHandler?.Subscribe<VariableDataTypeModifiedBindingEvent>(x =>
            {
                UpdateOnDataTypeChanged(x);
            });

            // After an import, the current name is reparsed so Id, IsIndirect and indirectNode
            // follow the imported variables.
            this.variableImportCompleteEventToken = ServiceEventHandler?.Subscribe<VariableImportComplete>((x) =>
            {
                UpdateIdAndIndirect(this.selectedObjectName);
            });

            // Like the other subscriptions, this one's token is kept, so UnsubscribeEvents
            // can release it.
            this.invalidRenameEventToken = this.ServiceEventHandler?.Subscribe<VariableInvalidRenameEvent>(args =>
            {
                UpdateSourceOnInvalidRename(args);
            });
        }

        /// <summary>
        /// For indirect tokens the argument is ignored and the default name of indirectNode is
        /// checked instead. A name is invalid only when it matches neither a variable nor a
        /// variable folder; with no service both lookups give null, so the name counts as invalid.
        /// </summary>
        protected override bool IsInvalidSelectedObjectName(string objectName)
        {
            if (IsIndirect)
            {
                objectName = TOAHelper.GetDefaultNameIndirect(this.indirectNode) ?? string.Empty;
            }

            return Service?.VariableService?.FindByName(objectName) == null &&
                   Service?.VariableService?.FindFolderByName(objectName) == null;
        }

        /// <summary>
        /// Indirect tokens only raise a name change, so the SelectedObjectName getter re-evaluates
        /// whether the element still exists. Direct tokens react only when the removed set has a
        /// key equal to Id; the != true test also covers a null EventArgs.
        /// </summary>
        protected override void UpdateSourceOnRemove(object args)
        {
            if (!(args is VariableRemoveBindingEvent eventArgs))
            {
                return;
            }

            if (IsIndirect)
            {
                RaiseSelectedObjectNameChangedNoStack();
                return;
            }

            if (eventArgs.EventArgs?.Any(x => x.Key == this.Id) != true)
            {
                return;
            }

            // The matching key is this token's Id, so its invariant text makes the comparison in
            // UpdateSourceOnRemoveInternal succeed.
            UpdateSourceOnRemoveInternal(eventArgs.EventArgs.First(x => x.Key == this.Id).Key.ToString(CultureInfo.InvariantCulture));

            RaiseSelectedObjectNameChangedNoStack();
        }

        /// <summary>
        /// Adds the "[undefined]" prefix when the id text matches; a token that is already
        /// undefined is left as it is.
        /// </summary>
        protected override void UpdateSourceOnRemoveInternal(string targetName)
        {
            if (this.Id.ToString(CultureInfo.InvariantCulture) == targetName && !IsUndefined)
            {
                this.selectedObjectName = "[undefined]" + selectedObjectName;
            }
        }

        /// <summary>
        /// The event's numeric Id is passed as the oldName argument, so
        /// UpdateSourceOnRenameInternal compares ids, not names.
        /// </summary>
        protected override void UpdateSourceOnRename(object args)
        {
            if (!(args is VariableModifiedBindingEvent eventArgs))
            {
                return;
            }

            this.UpdateSourceOnRenameInternal(eventArgs.NewName, eventArgs.Id.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Indirect tokens that are defined rebuild indirectNode from ids when the indirect element
        /// still names a valid variable; undefined ones recompute Id from the script. Either way a
        /// name-change notification is queued on the dispatcher.
        /// </summary>
        protected override void UpdateSourceOnRenameInternal(string newName, string oldName)
        {
            if (IsIndirect)
            {
                if (!IsUndefined)
                {
                    var element = TOAHelper.GetDefaultNameIndirect(this.indirectNode);
                    var variable = Service?.VariableService?.FindByName(element);
                    if (variable?.IsValidName == true)
                    {
                        UpdateIndirectNode();
                    }
                }
                else
                {
                    UpdateIndirectId();
                }

                UpdateSelectedObjectName();
            }
            else
            {
                // A direct undefined token tries to reattach to a variable whose name matches its
                // ActualName.
                if (IsUndefined)
                {
                    RestoreUndefinedByActualName(newName);
                }
                else
                {
                    // Update for rename operation
                    if (Id.ToString(CultureInfo.InvariantCulture) == oldName)
                    {
                        // Takes the variable whose FullName equals the new name; the current name
                        // is kept when none matches.
                        this.selectedObjectName = Objects?.OfType<IVariable>()?.FirstOrDefault(x => x.FullName == newName)?.FullName ?? selectedObjectName;
                        UpdateSelectedObjectName();
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the base errors. A folder selection reports one error and skips every other
        /// check. Indirect checks run only when no errors exist yet: each identifier is tested for
        /// being undefined or of a disallowed type, and bool, char and string literals inside the
        /// expression are rejected.
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            if (!ValidateIsFolder(ref errors))
            {
                if (IsIndirect && errors.Count == 0)
                {
                    var parser = ExpressionParser.CreateParser(false);
                    var node = parser.Parse(Service, rootObject, Target);
                    var identifierNodes = node.Flatten().OfType<IdentifierNameNode>();

                    // Undefined names are collected once each, separated by ";", and reported in a
                    // single error; identifiers A, B, A give "A;B;".
                    StringBuilder undefinedVariableNames = new StringBuilder();
                    foreach (var identifierNode in identifierNodes)
                    {
                        var undefinedName = CheckUndefined(identifierNode, ref errors);

                        if (!string.IsNullOrEmpty(undefinedName) && !undefinedVariableNames.ToString().Split(';').Any(x => x == undefinedName))
                        {
                            undefinedVariableNames.Append(undefinedName);
                            undefinedVariableNames.Append(";");
                        }
                    }

                    foreach (var scriptNode in node.Flatten().Where(x => 
                        x is TrueLiteralExpressionNode || 
                        x is FalseLiteralExpressionNode ||
                        x is CharacterLiteralExpressionNode ||
                        x is StringLiteralExpressionNode))
                    {
                        // Every node type admitted by the filter above has an entry in
                        // primitiveNodeType, so the lookup finds a type name.
                        var type = primitiveNodeType[scriptNode.GetType()];
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error,
                            "BUILD_ERROR_MESSAGE_INVALID_INDIRECT_ELEMENT_TYPE", type, scriptNode?.ToString()));
                    }

                    if (!string.IsNullOrEmpty(undefinedVariableNames.ToString()))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error,
                            "BUILD_ERROR_MESSAGE_INVALID_INDIRECT_ELEMENT", undefinedVariableNames.ToString()));
                    }
                }

                // When the variable reports IsParent, the token of ParentNode's parent must be an
                // array operator token.
                var isParent = GetVariable()?.IsParent ?? false;
                ValidateArrayParent(ParentNode?.Parent?.ToTokenNode()?.Token, isParent, ref errors);
            }
        }

        /// <summary>
        /// Handles member accesses whose leftmost identifier is a screen object: the object is
        /// found by name among the root node's property objects and the type of the addressed
        /// property is validated. Returns true for any such access, even when the object is not
        /// found, so the caller never reports it as undefined.
        /// </summary>
        private static bool CheckScreenObject(ScriptNode node, ref IList<ErrorIdentifier> errors)
        {
            if (node is SimpleMemberAccessExpressionNode)
            {
                // The first identifier inside the first child is the leftmost part of the access
                // chain.
                var leftest = node?.Children?.FirstOrDefault()?.Flatten()?.OfType<IdentifierNameNode>()?.FirstOrDefault();
                if (leftest?.IdentifierType == ObjectTypeHelper.ObjectType.Object)
                {
                    var screenObject = node.RootNode?.Descendants(x => x.PropertyObjects)?.FirstOrDefault(x => x.Name == (leftest.ToString()));
                    if (screenObject != null)
                    {
                        // Strips the object name and dot without regard to case, so "Button1.Text"
                        // with object "Button1" leaves "Text" for the property lookup.
                        var nodeText = Interface.Models.ScreenDesign.Expression.StringExtensions.RemoveIfStartsWith(node.ToString(), screenObject.Name + ".", 
                            StringComparison.OrdinalIgnoreCase);
                        var property = TOAHelper.GetProperty(screenObject, nodeText);
                        ValidateIndirectElementType(property?.Type, property?.Name, ref errors);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Climbs while the parent is a member or element access, then checks the topmost node of
        /// that chain; a node without a parent gives an empty string. Returns an empty string for a
        /// screen object or a found variable after their type checks, "[Empty]" for an empty object
        /// identifier, and otherwise the node text as an undefined name.
        /// </summary>
        private string CheckUndefined(ScriptNode node, ref IList<ErrorIdentifier> errors)
        {
            if (node?.Parent == null)
            {
                return string.Empty;
            }

            if (!(node.Parent is SimpleMemberAccessExpressionNode) &&
                !(node.Parent is ElementAccessExpressionNode))
            {
                var elementName = TOAHelper.GetDefaultNameIndirect(node);
                var variableObject = Service?.VariableService?.FindByName(elementName);
                if (variableObject == null)
                {
                    // When the whole text is not a variable, the default name of the first child
                    // is tried.
                    variableObject = Service?.VariableService?.FindByName(TOAHelper.GetDefaultNameIndirect(node.Children?.FirstOrDefault() as ScriptNode));
                }

                // The screen-object check runs before the variable result is used, so a screen
                // object is never returned as undefined.
                if (CheckScreenObject(node, ref errors))
                {
                    return string.Empty;
                }

                if (variableObject != null)
                {
                    ValidateIndirectElementType(variableObject.VariableType.ToString(), variableObject.FullName, ref errors);

                    return string.Empty;
                }

                // Gives "[Empty]" instead of an empty string, which ValidateInternal would skip
                // and so never report.
                if (node is IdentifierNameNode inode &&
                    inode.IdentifierType == ObjectTypeHelper.ObjectType.Object &&
                    string.IsNullOrEmpty(node.ToString()))
                {
                    return "[Empty]";
                }

                return node.ToString();
            }

            // The parent is a member or element access, so the check moves one level up.
            return CheckUndefined(node.Parent as ScriptNode, ref errors);
        }
        #endregion

        #region private methods...
        /// <summary>
        /// For a variable with IsUdtStructure, returns the name of its UdtType; for an array with
        /// children, recurses into the first child, so an array of such structures reports the
        /// element's type name. Returns an empty string for any other variable or an unknown id.
        /// </summary>
        private string GetStructTypeName(int id)
        {
            var variable = Service?.VariableService?.FindById(id);

            if (variable != null)
            {
                if (variable.IsUdtStructure)
                {
                    return variable.UdtType?.Name ?? string.Empty;
                }

                if (variable.ArrayEnabled && variable.Children.Count > 0)
                {
                    return GetStructTypeName(variable.Children.First().Id);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike GetStructTypeName, the array check comes first, so an array takes its first
        /// child's type, recursively. A non-array structure gives "UDT_Struct", any other variable
        /// its VariableType name, and an unknown id null.
        /// </summary>
        private string GetVariableType(int id)
        {
            string result = null;
            var variable = Service?.VariableService?.FindById(id);

            if (variable != null)
            {
                if (variable.ArrayEnabled && variable.Children.Count > 0)
                {
                    return GetVariableType(variable.Children.First().Id);
                }
                else
                {
                    if (variable.IsUdtStructure)
                    {
                        return "UDT_Struct";
                    }

                    return variable.VariableType.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Reads Id, Indirect and TargetNode; values that do not parse leave the current property
        /// unchanged. When an "Indirect" entry marks the token as direct, a variable found by
        /// selectedObjectName overrides the saved Id.
        /// </summary>
        private void InitializeFromData(IDictionary<string, object> data)
        {
            if (data.TryGetValue("Id", out var inputId))
            {
                if (int.TryParse(inputId?.ToString(), out var validatedId))
                {
                    this.Id = validatedId;
                }
            }

            if (data.TryGetValue("Indirect", out var indirect))
            {
                if (bool.TryParse(indirect?.ToString(), out var validatedIndirect))
                {
                    this.IsIndirect = validatedIndirect;
                }

                if (!IsIndirect)
                {
                    var variable = Service?.VariableService?.FindByName(this.selectedObjectName);
                    if (variable != null)
                    {
                        this.Id = variable.Id;
                    }
                }
            }

            if (data.TryGetValue("TargetNode", out var targetNode))
            {
                if (targetNode is IDictionary<string, object> dict)
                {
                    // Reparses the dictionary that GetSaveDictionaryInternal wrote under
                    // TargetNode into the indirect tree.
                    var parser = ExpressionParser.CreateParser(false);
                    var node = parser.Parse(this.Service, this.rootObject, dict);
                    this.indirectNode = node;
                }
            }
        }

        /// <summary>
        /// Does nothing for a null node. Text containing "[undefined]" is kept as the name with Id
        /// -1 instead of being resolved; any other node gets its Id from the variable service, and
        /// Target and Property are split out of its text.
        /// </summary>
        private void InitializeFromNode(ScriptNode node)
        {
            if (node == null)
            {
                return;
            }

            IsIndirect = TOAHelper.IsIndirectVariable(node);

            if (node.ToString().Contains("[undefined]"))
            {
                // When the last member is a VariableProperties name or empty, it becomes Property
                // and the left side becomes the name; "[undefined]Foo.Value" gives Property
                // "Value" and name "[undefined]Foo".
                if (node is SimpleMemberAccessExpressionNode)
                {
                    if (Enum.GetNames(typeof(VariableProperties)).Contains(node.Children[1].ToString()) || string.IsNullOrEmpty(node.Children[1].ToString()))
                    {
                        Property = node.Children[1].ToString();
                        node = node.Children[0] as ScriptNode;
                    }
                }

                this.Id = -1;

                if (node != null)
                {
                    this.selectedObjectName = node.ToString();
                    if (IsIndirect)
                    {
                        this.indirectNode = node;
                    }
                }
            }
            else
            {
                Id = TOAHelper.GetVariableIdFromNode(Service.VariableService, node, IsIndirect);

                // GetTargetName is tried first; when it returns an empty result, the variant for
                // undefined nodes is used.
                var target = TOAHelper.GetTargetName(Service?.VariableService, Service?.VariableService?.FindById(Id)?.FullName, node, true);
                Target = string.IsNullOrEmpty(target) ?
                    TOAHelper.GetTargetNameInUndefinedNode(Service?.VariableService, Service?.VariableService?.FindById(Id)?.FullName, node) :
                    target;

                // Property is the node text without spaces and without the target, leading dots
                // trimmed. Example: text "Folder.Var.Value" with Target "Folder.Var" leaves
                // ".Value", trimmed to "Value". An empty Target becomes a single space, which
                // removes nothing from text already stripped of spaces.
                var targetStr = string.IsNullOrEmpty(Target) ? " " : Target.Replace(" ", string.Empty);
                Property = string.IsNullOrEmpty(node.ToString()) ?
                    string.Empty :
                    node.ToString().Replace(" ", string.Empty)?.Replace(targetStr.Replace("[undefined]", string.Empty), string.Empty)?.TrimStart('.');
            }
        }

        /// <summary>
        /// Reattaches an undefined token when the renamed name equals ActualName or one of its dot
        /// segments, taking name and Id from the variable whose FullName is ActualName, or Id 0
        /// when there is none. If ActualName only contains the name as a substring, it is reparsed
        /// and a notification queued instead.
        /// </summary>
        private void RestoreUndefinedByActualName(string name)
        {
            if (ActualName == name || (ActualName?.Split('.')?.Any(x => x == name) ?? false))
            {
                var variable = Objects?.OfType<IVariable>()?.FirstOrDefault(x => x.FullName == ActualName);
                this.selectedObjectName = variable?.FullName ?? this.SelectedObjectName;
                Id = variable?.Id ?? 0;

                RaiseSelectedObjectNameChangedNoStack();
            }
            else
            {
                if (ActualName?.Contains(name) == true)
                {
                    UpdateIdAndIndirect(ActualName);
                    UpdateSelectedObjectName();
                }
            }
        }

        /// <summary>
        /// Parses the name after GetIndirectVariableName and sets IsIndirect and Id from the
        /// result; indirect names keep a parsed tree in indirectNode, and direct names clear it.
        /// </summary>
        private void UpdateIdAndIndirect(string name)
        {
            var parser = ExpressionParser.CreateParser(false);
            var node = parser.Parse(Service, rootObject, name.GetIndirectVariableName(Service));
            IsIndirect = TOAHelper.IsIndirectVariable(node);
            Id = TOAHelper.GetVariableIdFromNode(Service.VariableService, node, IsIndirect);

            if (IsIndirect)
            {
                this.indirectNode = parser.Parse(Service, rootObject, name.GetIndirectVariableName(Service));
            }
            else
            {
                this.indirectNode = null;
            }
        }

        /// <summary>
        /// Reparses the token's own script output and takes the id found there only when it is
        /// positive, so a failed lookup keeps the previous Id.
        /// </summary>
        private void UpdateIndirectId()
        {
            var parser = ExpressionParser.CreateParser(false);
            var node = parser.Parse(this.Service, this.rootObject, ToScript());
            var newId = TOAHelper.GetVariableIdFromNode(this.Service.VariableService, node, this.IsIndirect);
            if (newId > 0)
            {
                Id = newId;
            }
        }

        /// <summary>
        /// Rebuilds every variable identifier and variable member access in indirectNode from its
        /// stored id, so names in the tree follow renames; a null tree leaves nothing to do.
        /// </summary>
        private void UpdateIndirectNode()
        {
            var identifierNodes = this.indirectNode?.Flatten() ?? new List<IdentifierNameNode>();

            foreach (ScriptNode node in identifierNodes)
            {
                if (node is IdentifierNameNode identifierNameNode
                    && identifierNameNode.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
                {
                    identifierNameNode.ReconstructById();
                }
                else if (node is VariableSimpleMemberAccessExpressionNode variableSimpleMember)
                {
                    variableSimpleMember.ReconstructById();
                }
            }
        }

        /// <summary>
        /// Ignores events without a resolvable variable; only a change to this token's own variable
        /// calls UpdateModifiedScreen.
        /// </summary>
        private void UpdateOnDataTypeChanged(VariableDataTypeModifiedBindingEvent args)
        {
            if (args == null || !(this.Service?.VariableService?.FindById(args.Id) is IVariable variable))
            {
                return;
            }

            if (this.Id == variable.Id)
            {
                UpdateModifiedScreen();
            }
        }

        /// <summary>
        /// Queues the notification on the WPF dispatcher at Render priority rather than raising it
        /// at once; without a current Application nothing is raised.
        /// </summary>
        private void UpdateSelectedObjectName()
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() => RaiseSelectedObjectNameChangedNoStack()), System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Undefined tokens reattach when a dot segment of ActualName equals the event's Name; the
        /// SelectedObjectName setter reparses Id, and then Id is overwritten from the found
        /// variable, or 0. Defined tokens react only when a segment of the current name equals the
        /// old folder name.
        /// </summary>
        private void UpdateSourceOnFolderNameChanged(object args)
        {
            if (args is VariableFolderRenamedEvent targetArgs)
            {
                if (IsUndefined)
                {
                    // Verify if folder name is changed from undefined node 
                    if (ActualName?.Split('.')?.Any(x => x == targetArgs.EventArgs.Name) == true)
                    {
                        var variable = Service?.VariableService?.FindByName(ActualName);
                        this.SelectedObjectName = variable?.FullName ?? SelectedObjectName;
                        Id = variable?.Id ?? 0;
                    }
                }
                else
                {
                    // Verify if folder name is changed in the middle of the selected object name
                    if (this.selectedObjectName?.Split('.')?.Any(x => x == targetArgs.OldName) == true)
                    {
                        var variable = Service?.VariableService?.FindById(Id);
                        if (variable != null)
                        {
                            // An invalid name is shown as "[undefined]" plus the full name with
                            // the new folder part put back to the old name: FullName "NewF.Var",
                            // Name "NewF" and OldName "OldF" give "[undefined]OldF.Var".
                            if (variable.IsValidName == false)
                            {
                                var name = variable.FullName;
                                var start = name.IndexOf(targetArgs.EventArgs.Name, StringComparison.CurrentCulture);
                                var end = name.IndexOf(targetArgs.EventArgs.Name, StringComparison.CurrentCulture) + (targetArgs.EventArgs.Name.Length);

                                this.selectedObjectName = "[undefined]" + name.Replace(name.Substring(start, end - start), targetArgs.OldName);
                            }
                            else
                            {
                                // A valid name is taken as it is, and an indirect tree is rebuilt
                                // from ids so it shows the new folder.
                                this.selectedObjectName = variable.FullName;
                                if (IsIndirect)
                                {
                                    UpdateIndirectNode();
                                }
                            }

                            RaiseSelectedObjectNameChangedNoStack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// We need to check back trace from the save file on restoring the binding source when screen has been saved first
        /// even though the variable has no file save operation.
        /// </summary>
        private void UpdateSourceOnInvalidRename(object args)
        {
            // A token whose Id matches the event's Id gets the "[undefined]" prefix on the event's
            // old name; UpdateModifiedScreen and the notification run for every token, matching or
            // not.
            if (!(args is VariableInvalidRenameEvent eventArgs))
            {
                return;
            }

            var oldName = eventArgs.Id.ToString(CultureInfo.InvariantCulture);
            if (this.Id.ToString(CultureInfo.InvariantCulture) == oldName && !IsUndefined)
            {
                this.selectedObjectName = "[undefined]" + eventArgs.OldName;
            }

            UpdateModifiedScreen();
            RaiseSelectedObjectNameChangedNoStack();
        }
        #endregion

        #region override methods
        /// <summary>
        /// Wraps the source dictionary as a one-way Variable binding.
        /// GetBindingSourceDictionary(string) always adds at least five entries, so the Count check
        /// passes for it.
        /// </summary>
        protected override IDictionary<string, object> GetBindingDictionary()
        {
            var bindingSource = GetBindingSourceDictionary();

            if (bindingSource.Count() > 0)
            {
                return new Dictionary<string, object>
                {
                    { "Type", "Binding" },
                    { "BindingType", GetBindingTypeName() },
                    { "Source", bindingSource },
                    { "Mode", BindingMode.OneWay }
                };
            }

            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Uses ActualName as the target string.
        /// </summary>
        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            return GetBindingSourceDictionary(this.ActualName);
        }

        protected override string GetBindingTypeName()
        {
            return "Variable";
        }

        /// <summary>
        /// Indirect tokens with Id -1 are resolved by the default name of indirectNode and other
        /// indirect tokens by Id; direct tokens are looked up by the display name.
        /// </summary>
        protected override IPropertyObject GetSelectedObjectInternal()
        {
            if (IsIndirect)
            {
                if (Id == -1)
                {
                    var variable = TOAHelper.GetDefaultNameIndirect(indirectNode);
                    return Service?.VariableService?.FindByName(variable);
                }
                else
                {
                    return Service?.VariableService?.FindById(Id);
                }
            }
            else
            {
                return Service?.VariableService?.FindByName(this.SelectedObjectName);
            }
        }
        #endregion protected methods

        #region validate
        /// <summary>
        /// Adds an error when the variable is a parent and an enclosing token exists that is not an
        /// ArrayOperatorToken; a null parent passes.
        /// </summary>
        private static void ValidateArrayParent(IToken parent, bool isArrayParent, ref IList<ErrorIdentifier> errors)
        {
            if (isArrayParent && parent != null && !(parent is ArrayOperatorToken))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NONETYPE_NOTALLOWED"));
            }
        }

        /// <summary>
        /// Null or empty types pass without an error; any other type name must match an entry of
        /// allowedIndirectElementType exactly, case included.
        /// </summary>
        private static void ValidateIndirectElementType(string type, string parameter, ref IList<ErrorIdentifier> errors)
        {
            if (string.IsNullOrEmpty(type))
            {
                return;
            }

            if (!allowedIndirectElementType.Contains(type))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error,
                    "BUILD_ERROR_MESSAGE_INVALID_INDIRECT_ELEMENT_TYPE", type, parameter));
            }
        }
        #endregion

        #region private methods...
        /// <summary>
        /// Always holds Type, ObjectType, an empty Source, VariableName and Property, with Property
        /// set to "Value" when none is given. Indirect tokens add IsArrayIndirect and an Expression
        /// "target.property", so target "T" gives "T.Value"; direct tokens store the variable id as
        /// Expression, or -1 when the name is not found.
        /// </summary>
        private IDictionary<string, object> GetBindingSourceDictionary(string targetString)
        {
            var bindingSourceDictionary = new Dictionary<string, object>();
            bindingSourceDictionary.Add("Type", "IdentifierName");
            bindingSourceDictionary.Add("ObjectType", "Variable");
            bindingSourceDictionary.Add("Source", new Dictionary<string, object>());

            int id = -1;
            var variable = (IVariable)null;

            targetString = targetString ?? "";
            var targetProperty = string.IsNullOrEmpty(this.Property) ? VariableProperties.Value.ToString() : this.Property;

            bindingSourceDictionary.Add("VariableName", targetString);

            if (this.IsIndirect)
            {
                bindingSourceDictionary.Add("IsArrayIndirect", this.IsIndirect);
                bindingSourceDictionary.Add("Expression", targetString + "." + targetProperty);
            }
            else
            {
                variable = (this.Service?.VariableService?.FindByName(targetString));
                if (variable != null)
                {
                    id = variable.Id;
                }
                bindingSourceDictionary.Add("Expression", id);
            }

            bindingSourceDictionary.Add("Property", targetProperty);

            return bindingSourceDictionary;
        }

        /// <summary>
        /// Get the original variable of this token. In case of indirect variable, there would be no variable found by name 
        /// due to the underlying implementation of indirect variables is @Variable.SomeName, 
        /// and actually those variable is named by number string. In that case, we will get the variable by id.
        /// </summary>
        /// <returns> Variable used in this token.</returns>
        private IVariable GetVariable()
        {
            // Both branches look up by name: the default name of indirectNode for indirect tokens,
            // Target otherwise.
            string variableName = string.Empty;

            if (IsIndirect)
            {
                variableName = TOAHelper.GetDefaultNameIndirect(indirectNode);
            }
            else
            {
                variableName = Target;
            }

            return Service?.VariableService?.FindByName(variableName);
        }

        /// <summary>
        /// Indirect tokens first recompute Id from their script. Then a token whose Id equals the
        /// old id, compared as invariant text, takes the new id and adds its root screen to the
        /// modified screens.
        /// </summary>
        private void UpdateSourceOnIdChanged(object args)
        {
            if (!(args is VariableIdChangedBindingEvent eventArgs))
            {
                return;
            }

            if (IsIndirect)
            {
                UpdateIndirectId();
            }

            if (this.Id.ToString(CultureInfo.InvariantCulture) == eventArgs.OldId.ToString(CultureInfo.InvariantCulture))
            {
                this.Id = eventArgs.NewId;
                ScreenGeneratorHelper.Instance.AddModifiedScreen(this.RootScreen);
            }
        }

        /// <summary>
        /// Only an undefined token whose ActualName equals the old type name is reattached, and
        /// only when a variable with the new name exists.
        /// </summary>
        private void UpdateSourceOnTypeNameChanged(object args)
        {
            if (!(args is VariableTypeNameChangedEvent eventArgs))
            {
                return;
            }

            var variable = Service?.VariableService?.FindByName(eventArgs.NewName);
            if (variable == null)
            {
                return;
            }

            if (IsUndefined && ActualName == eventArgs.OldName)
            {
                this.SelectedObjectName = variable?.FullName ?? SelectedObjectName;
                Id = variable?.Id ?? 0;
            }
        }

        /// <summary>
        /// Checks the backing field, not the SelectedObjectName getter, against the folder list; a
        /// match adds an error and returns true.
        /// </summary>
        private bool ValidateIsFolder(ref IList<ErrorIdentifier> errors)
        {
            if (Service?.VariableService?.FindFolderByName(this.selectedObjectName) != null)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_ISVARIABLEFOLDER"));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Type names accepted for elements of an indirect expression, mixing VariableTypes enum
        /// names with property type names; ValidateIndirectElementType matches against them with
        /// List.Contains.
        /// </summary>
        private static IList<string> allowedIndirectElementType = new List<string>()
        {
            VariableTypes.REAL.ToString(),
            "Bool",
            "BoolProperty",
            VariableTypes.BOOL.ToString(),
            VariableTypes.BOOL.ToString(),
            VariableTypes.SINT.ToString(),
            VariableTypes.USINT.ToString(),
            "Int",
            "IntProperty",
            "Int",
            VariableTypes.INT.ToString(),
            VariableTypes.UINT.ToString(),
            VariableTypes.STRING.ToString(),
            VariableTypes.UDINT.ToString(),
            VariableTypes.DINT.ToString(),
            VariableTypes.ULINT.ToString(),
            VariableTypes.LINT.ToString(),
            VariableTypes.REAL.ToString(),
            VariableTypes.LREAL.ToString(),
            "Float",
            VariableTypes.INT.ToString(),
            "Long",
            "Double"
        };

        /// <summary>
        /// Maps literal node types to the type name shown in
        /// BUILD_ERROR_MESSAGE_INVALID_INDIRECT_ELEMENT_TYPE errors; it needs an entry for each
        /// literal type that ValidateInternal filters for.
        /// </summary>
        private static IDictionary<Type, string> primitiveNodeType = new Dictionary<Type, string>
        {
            {typeof(TrueLiteralExpressionNode), "Bool"},
            {typeof(FalseLiteralExpressionNode), "Bool"},
            {typeof(CharacterLiteralExpressionNode), "String" },
            {typeof(StringLiteralExpressionNode), "String" },
        };
        #endregion
    }
    #endregion
}
