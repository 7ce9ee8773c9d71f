/*
 * Keeps the project's user-defined variable types (arrays, structures and their elements) and
 * their folders, and answers queries about them over a database connector that owns the stored
 * collection. Add, remove and load calls change that collection and raise events for other parts
 * of the program. Each change also sets IsModified, which marks the cached list of selectable type
 * names for rebuilding. Paste support checks copied type data recursively against both the other
 * pasted types and the stored ones before items are created from it. The project lifecycle
 * overrides load the types when a project is created, save them, and dispose them on close.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.UserDefinedTypes;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using ValidationHelper = Bellero.Infrastructure.Helpers.ValidationHelper;
using Bellero.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Services.UserDefinedTypes
{
    /// <summary>
    /// Service for user-defined variable types; it is its own query provider and takes part in name
    /// generation as an INamingService.
    /// </summary>
    internal class VariableTypeService : CoreServiceBase, IVariableTypeService, INamingService, IVariableTypeQueryProvider
    {
        #region fields

        /// <summary>
        /// Static and built lazily, so every instance of the service shares one set of built-in
        /// type names.
        /// </summary>
        private static HashSet<string> _defaultTypes;
        private List<KeyValuePair<string, VariableTypes>> typeNames = new List<KeyValuePair<string, VariableTypes>>();
        /// <summary>
        /// Cached result of GetAllVariableTypes; the same list instance is cleared and refilled
        /// when a rebuild happens, so callers holding it see the change.
        /// </summary>
        private List<KeyValuePair<string, VariableTypes>> ValidTypeNames = new List<KeyValuePair<string, VariableTypes>>();
        /// <summary>
        /// When true, the next GetAllVariableTypes call rebuilds ValidTypeNames; it starts true so
        /// the first call always builds the list.
        /// </summary>
        private bool islocalModifiedForValidType = true;
        /// <summary>
        /// WSTRING validity at the time ValidTypeNames was last built; a different current value
        /// forces a rebuild even when the list is not marked stale.
        /// </summary>
        private bool wstingCache = false;
        /// <summary>
        /// Upper bound passed to the naming helper when it searches for a free name.
        /// </summary>
        private const int MAX_VARIABLES_COUNT = 65535;
        private IDriverService _driverService;
        private ITargetService _targetService;
        private IVariableTypeFactory _variableTypeFactory;
        private IVariableTypeDbConnector _varTypeDbConnector;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTypeService"/> class.
        /// </summary>
        public VariableTypeService() :
            this(DomainServiceLocator.Default.Resolve<IVariableTypeFactory>(), DomainServiceLocator.Default.Resolve<IVariableTypeDbConnector>())
        {
        }

        /// <summary>
        /// Only the connector is null-checked; the factory is stored as given, and the driver and
        /// target services come from the service locator.
        /// </summary>
        internal VariableTypeService(IVariableTypeFactory _variableFactory, IVariableTypeDbConnector variableTypeDbConnector)
        {
            if (variableTypeDbConnector == null)
            {
                throw new ArgumentNullException("IVariableTypeDbConnector");
            }

            _varTypeDbConnector = variableTypeDbConnector;
            _variableTypeFactory = _variableFactory;
            _driverService = DomainServiceLocator.Default.Resolve<IDriverService>();
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            // A data-changed event marks the service dirty and modified; through the IsModified
            // override this also marks the type list cache stale.
            this.EventHandler?.Subscribe<VariableTypeServiceDataChangedEvent>((args) => { this.IsDirty = true; this.IsModified = true; });
        }


        #endregion

        #region properties

        /// <summary>
        /// Gets the query provider for loose metadata
        /// </summary>
        public IVariableTypeQueryProvider QueryProvider => this;

        /// <summary>
        /// Gets a list of default types
        /// </summary>
        public HashSet<string> DefaultTypes
        {
            // The set compares names ignoring case, so "int" and "INT" count as the same built-in
            // type; NONE is left out because it marks user-defined entries.
            get
            {
                return _defaultTypes
                    ?? (_defaultTypes = new HashSet<string>(Enum.GetNames(typeof(VariableTypes))
                                               .Where(x => x != VariableTypes.NONE.ToString()), StringComparer.OrdinalIgnoreCase));
            }
        }

        internal override ServiceType ServiceType => ServiceType.VariableTypeService;

        #endregion

        #region query methods

        public bool ContainsName(string name)
        {
            // Delegates the name check to the stored collection.
            return _varTypeDbConnector.VariableTypeCollection.ContainsName(name);
        }

        public HashSet<string> GetAllStructElementNames()
        {
            // Flattens the children of every stored type, so only structure element names from one
            // level deep are collected, compared ignoring case.
            return new HashSet<string>(_varTypeDbConnector.VariableTypeCollection.SelectMany(x => x.Children).Select(x => x.Name), StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<KeyValuePair<string, VariableTypes>> GetAllVariableTypes(bool IsSymbol = false)
        {
            // Passes the cache flag by reference so the internal builder can clear it once the
            // list has been rebuilt.
            return this.GetAllVariableTypesInternal(ValidTypeNames, this.CanShowType, ref islocalModifiedForValidType, IsSymbol);
        }

        public IEnumerable<IVariableType> GetUserDefinedVariableTypes()
        {
            if (_varTypeDbConnector == null)
            {
                // With no connector an empty sequence is returned rather than null.
                return Enumerable.Empty<IVariableType>();
            }

            return _varTypeDbConnector.VariableTypeCollection;
        }

        public IVariableType GetVariableTypeById(int id)
        {
            return _varTypeDbConnector.GetElementById(id);
        }

        public IVariableType GetVariableTypeByName(string name)
        {
            return _varTypeDbConnector.GetElementByName(name);
        }

        /// <summary>
        /// Symbol types accept WSTRING when any equipment exists; other types need at least one
        /// equipment returned by GetEquipmentsWithoutTia. With no driver service WSTRING is never
        /// offered.
        /// </summary>
        public bool IsWStringValid(bool IsSymbol)
        {
            if (_driverService != null)
            {
                if (!IsSymbol)
                {
                    return _driverService.GetEquipmentsWithoutTia().Any();
                }

                return _driverService.EquipmentList.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Recursive check used to decide whether a type may be listed: it must have no Name
        /// errors, a structure must have at least one child and all children must pass, arrays and
        /// elements of a user-defined type need that type to pass, and a WSTRING element type
        /// depends on the WSTRING rule. For example, an array of "MyStruct" is hidden when MyStruct
        /// has no children.
        /// </summary>
        public bool CanShowVariableType(IVariableType type)
        {
            if (type == null)
            {
                return false;
            }

            // HasTypeError returns true when there are no Name errors, so a false result here
            // means the type has errors.
            if (!this.HasTypeError(type))
            {
                return false;
            }

            if (type.VarTypeName == UdtTypes.Structure)
            {
                if (!type.Children.Any())
                {
                    return false;
                }

                foreach (var child in type.Children)
                {
                    if (!this.CanShowVariableType(child))
                    {
                        return false;
                    }
                }
            }

            // Built-in element types end the recursion; only a user-defined element type is looked
            // up and checked.
            if (type.VarTypeName == UdtTypes.StructureElement && !this.DefaultTypes.Contains(type.ElementTypeName) && !this.CanShowVariableType(this.GetVariableTypeByName(type.ElementTypeName)))
            {
                return false;
            }

            if (type.VarTypeName == UdtTypes.Array && !this.DefaultTypes.Contains(type.ElementTypeName) && !this.CanShowVariableType(this.GetVariableTypeByName(type.ElementTypeName)))
            {
                return false;
            }

            if (type.ElementTypeName.Equals(VariableTypes.WSTRING.ToString()))
            {
                return this.IsWStringValid(type.IsSymbol);
            }

            return true;
        }

        /// <summary>
        /// Selection filter for the type list: besides the checks in CanShowVariableType, the type
        /// must have no Dimensions errors.
        /// </summary>
        private bool CanShowType(IVariableType type)
        {
            return this.CanShowVariableType(type) && this.HasTypeDimensionError(type);
        }

        /// <summary>
        /// Builds the selectable type list: every built-in type except NONE, then WSTRING only when
        /// allowed, then each user-defined type that passes the predicate, keyed by full name and
        /// tagged NONE. On the first call the flag is true, so the list is built and the flag
        /// cleared; a later call returns the same list unless IsModified was set or WSTRING
        /// validity changed.
        /// </summary>
        private List<KeyValuePair<string, VariableTypes>> GetAllVariableTypesInternal(List<KeyValuePair<string, VariableTypes>> list, Func<IVariableType, bool> predicate, ref bool canUseCache, bool IsSymbol)
        {
            bool isWStringValid = this.IsWStringValid(IsSymbol);
            // The cached list is reused only if nothing has been marked modified and WSTRING
            // validity matches the value recorded at the last build.
            if (!canUseCache && wstingCache == isWStringValid)
            {
                return list;
            }

            // Clearing the shared list in place also changes it for any caller still holding a
            // reference from an earlier call.
            list.Clear();
            foreach (VariableTypes type in Enum.GetValues(typeof(VariableTypes)))
            {
                if (type == VariableTypes.NONE)
                {
                    continue;
                }

                if (type.ToString() == VariableTypes.WSTRING.ToString() && !this.IsWStringValid(IsSymbol))
                {
                    continue;
                }

                list.Add(new KeyValuePair<string, VariableTypes>(type.ToString(), type));
            }

            // Resetting the flag through the ref parameter clears the field, so later calls can
            // reuse the list.
            canUseCache = false;
            wstingCache = isWStringValid;
            // User-defined entries carry VariableTypes.NONE, which marks them apart from the
            // built-in enum entries added above.
            list.AddRange(this.GetUserDefinedVariableTypes().Where(predicate).Select(varType => new KeyValuePair<string, VariableTypes>(varType.FullName, VariableTypes.NONE)));
            return list;
        }

        /// <summary>
        /// Returns true when the type has no errors on its Name property, or when it does not
        /// implement INotifyDataErrorInfo at all.
        /// </summary>
        private bool HasTypeError(IVariableType type)
        {
            IEnumerable errors = (type as INotifyDataErrorInfo)?.GetErrors("Name");
            return errors == null || !errors.Cast<object>().Any();
        }

        /// <summary>
        /// Same test as HasTypeError but for the Dimensions property; types without error support
        /// count as error-free.
        /// </summary>
        private bool HasTypeDimensionError(IVariableType type)
        {
            IEnumerable errors = (type as INotifyDataErrorInfo)?.GetErrors("Dimensions");
            return errors == null || !errors.Cast<object>().Any();
        }

        #endregion

        #region properties

        /// <summary>
        /// Setting true also marks ValidTypeNames stale; setting false leaves the cache flag alone,
        /// so a pending rebuild is kept.
        /// </summary>
        public override bool IsModified
        {
            get
            {
                return base.IsModified;
            }

            set
            {
                base.IsModified = value;
                if (value)
                {
                    this.islocalModifiedForValidType = true;
                }
            }
        }

        /// <summary>
        /// The next free folder id comes from the collection.
        /// </summary>
        private int EmptyFolderId()
        {
            return _varTypeDbConnector.VariableTypeCollection.GetNextAvailableVariableFolderId();
        }

        /// <summary>
        /// Each read asks the connector for the next free type id.
        /// </summary>
        private int EmptyId
        {
            get
            {
                return _varTypeDbConnector.GetNextAvailableId();
            }
        }

        #endregion

        #region IVariableTypeService methods

        /// <summary>
        /// Creates and stores a new array type, then announces it unless isPublishRestricted is
        /// set. Elements are typed by dataType and dimensions default to "3".
        /// </summary>
        public IVariableType AddArray(string name, string dataType, int folderId = 0, bool isPublishRestricted = false, string dimensions = "3", bool isSymbol = false)
        {
            IVariableType arrayType = _variableTypeFactory.CreateVariableType(name, UdtTypes.Array);
            arrayType.IsSymbol = isSymbol;
            arrayType.Dimensions = dimensions;
            arrayType.Id = this.EmptyId;
            arrayType.VarTypeName = UdtTypes.Array;
            arrayType.SetElementTypeNameValue(dataType, true);
            arrayType.FolderId = folderId;
            // AddElement skips storing when a type with the same full name already exists, but the
            // new object is still published and returned.
            this.AddElement(arrayType);
            if (!isPublishRestricted)
            {
                // Batch operations pass isPublishRestricted and can raise one combined event
                // through RaiseEventForAddedVariableTypes.
                this.EventPublisher.Publish<VariableTypeAddedEvent>(new VariableTypeAddedEvent(new List<IVariableType>() { arrayType }) { AddedVariableType = AddedUdtType.NewVariableTypes });
            }

            this.AddToFolder(folderId, arrayType);
            this.IsModified = true;

            return arrayType;
        }

        public void AddElement(IVariableType element)
        {
            IVariableType variableTyperesult;
            _varTypeDbConnector.VariableTypeCollection.TryFindVariableTypeByName(element.FullName, out variableTyperesult);
            if (variableTyperesult == null)
            {
                _varTypeDbConnector.AddElement(element);
            }
        }

        /// <summary>
        /// Same flow as AddArray but for a structure, whose element type name is set to the literal
        /// "Structure"; children are added later through AddStructureElement.
        /// </summary>
        public IVariableType AddStructure(string name, int folderId = 0, bool isPublishRestricted = false, bool isSymbol = false)
        {
            IVariableType structureType = _variableTypeFactory.CreateVariableType(name, UdtTypes.Structure);
            structureType.IsSymbol = isSymbol;
            structureType.Id = this.EmptyId;
            structureType.SetElementTypeNameValue("Structure", true);
            structureType.VarTypeName = UdtTypes.Structure;
            structureType.FolderId = folderId;
            // As with arrays, a duplicate full name means the stored collection is unchanged while
            // the new object is still returned.
            this.AddElement(structureType);
            if (!isPublishRestricted)
            {
                this.EventPublisher.Publish<VariableTypeAddedEvent>(new VariableTypeAddedEvent(new List<IVariableType>() { structureType }) { AddedVariableType = AddedUdtType.NewVariableTypes });
            }

            this.AddToFolder(folderId, structureType);
            this.IsModified = true;
            return structureType;
        }

        /// <summary>
        /// Adds a structure element. StructureElement doesn't have the VariableType reference.
        /// So need to pass the data type here.
        /// </summary>
        /// <param name="name">      structure element's name    </param>
        /// <param name="parentName">parent's name that element belongs to </param>
        /// <param name="dataType">  structure element's data type    </param>
        /// <param name="folderId">  the folder id    </param>
        /// <param name="isSymbol">  The is symbol.        </param>
        /// <param name="isPublish">  The is publish.        </param>
        /// <param name="description">  The description.        </param>
        /// <param name="index">  The index.        </param>
        /// <returns> return structure element </returns>
        public IVariableType AddStructureElement(string name, string parentName, string dataType, int folderId = 0, bool isSymbol = false, bool isPublish = true, string description = null, int index = -1)
        {
            IVariableType parent = null;
            // With a folder id the parent is searched only inside that folder; otherwise it is
            // looked up by name in the whole collection.
            if (folderId != 0)
            {
                IVarTypeFolder currentfolder = this.GetFolderById(folderId);
                IVariableType variableTypeResult;
                variableTypeResult = _varTypeDbConnector.VariableTypeCollection.FindVariableTypeInFolder(currentfolder.ID, parentName);
                if (variableTypeResult != null)
                {
                    parent = variableTypeResult;
                }
            }
            else
            {
                parent = this.GetVariableTypeByName(parentName);
            }

            // Elements can only be attached to a structure; any other parent kind, or none,
            // returns null.
            if ((parent == null) || (parent != null && parent.VarTypeName != UdtTypes.Structure))
            {
                return null;
            }

            // Refuses an element whose data type would lead back to the parent, such as a
            // structure S holding an element of type S or of an array of S.
            if (!DataTypeHasCircularDependency(dataType, parentName))
            {
                var structureElement = _variableTypeFactory.CreateVariableType(name, UdtTypes.StructureElement);
                structureElement.IsSymbol = isSymbol;
                // The factory is given the names of all stored top-level types before the element
                // type name is set.
                _variableTypeFactory.RefreshTypeNames(structureElement, this._varTypeDbConnector.VariableTypeCollection.Select(x => x.Name).ToList());
                structureElement.Id = this.EmptyId;
                structureElement.SetElementTypeNameValue(dataType, false);
                structureElement.VarTypeName = UdtTypes.StructureElement;
                structureElement.Description = description;
                structureElement.FolderId = folderId;
                structureElement.Parent = parent;
                // An index of -1 appends; any other value inserts at that position in the parent's
                // children.
                if (index != -1)
                {
                    // Elements live only in the parent's Children and are not added to the
                    // connector as top-level types.
                    parent.Children.Insert(index, structureElement);
                }
                else
                {
                    parent.Children.Add(structureElement);
                }

                this.IsModified = true;
                return structureElement;
            }

            return null;
        }

        /// <summary>
        /// Re-adds types, for example when restoring removed ones. Structure elements are
        /// reattached to the stored parent found by name, so that parent must already be stored;
        /// order parents before their elements.
        /// </summary>
        public void AddVariableTypes(IList<IVariableType> variableTypes)
        {
            foreach (var item in variableTypes)
            {
                if (item.VarTypeName == UdtTypes.StructureElement && item.Parent != null)
                {
                    IVariableType parent = this.GetVariableTypeByName(item.Parent.Name);
                    // Skips reattaching an element the parent already holds, which keeps repeated
                    // calls from creating duplicates.
                    if (!parent.Children.Contains(item))
                    {
                        parent.Children.Add(item);
                        item.Parent = parent;
                    }
                }
                else
                {
                    this.AddElement(item);
                }
            }
        }

        /// <summary>
        /// An existing folder with the same name is returned instead of creating a second one,
        /// whatever parentId was passed.
        /// </summary>
        public IVarTypeFolder AddVarTypeFolder(string name, int parentId = 0)
        {
            IVarTypeFolder varTypeFolder;
            _varTypeDbConnector.VariableTypeCollection.TryFindVariableTypeFolderByName(name, out varTypeFolder);
            if (varTypeFolder != null)
            {
                return varTypeFolder;
            }

            int id = this.EmptyFolderId();
            varTypeFolder = _variableTypeFactory.CreateVariableTypeFolder(name, id);

            if (parentId == 0)
            {
                // Only folders at the top level are added to the collection here.
                _varTypeDbConnector.VariableTypeCollection.AddVariableTypeFolder(varTypeFolder);
            }
            else
            {
                IVarTypeFolder parent = this.GetFolderById(parentId);
                if (parent != null)
                {
                    varTypeFolder.ParentId = parent.ID;
                }
            }

            return varTypeFolder;
        }

        /// <summary>
        /// Decides whether one copied type can be pasted, recursing through CanPasteArray and
        /// CanPasteStructure into other pasted types in udtTypesList. The result is stored on the
        /// matching UdtPasteInfo so later checks of the same type reuse it, and pasteable data is
        /// collected in pasteableItems.
        /// </summary>
        public bool CanPaste(IDictionary<string, object> data, Dictionary<string, object> udtTypesList, List<UdtPasteInfo> udtNames,
            List<IDictionary<string, object>> pasteableItems)
        {
            bool result = false;
            string type;
            UdtTypes udtType;
            // Data without a readable VarTypeName, or whose kind is neither Array nor Structure,
            // keeps result false.
            if (data.TryGetValue("VarTypeName", out type) && Enum.TryParse(type, out udtType))
            {
                if (udtType == UdtTypes.Array)
                {
                    result = this.CanPasteArray(data, udtTypesList, udtNames, pasteableItems);
                }
                else if (udtType == UdtTypes.Structure)
                {
                    result = this.CanPasteStructure(data, udtTypesList, udtNames, pasteableItems);
                }
            }

            // The indexer needs a Name entry in data; a missing key throws instead of returning
            // false.
            var udtPasteInfo = udtNames.FirstOrDefault(x => x.Name == data["Name"].ToString());
            if (udtPasteInfo != null)
            {
                udtPasteInfo.CanPaste = result;
            }
            else
            {
                //this can never be happen as the udtPasteInfo should has this udt.
                return false;
            }

            // Items are added to pasteableItems only after their own check passes. Referenced
            // types are checked first in the recursion, so they can appear before the types that
            // use them.
            if (result)
            {
                pasteableItems.Add(data);
            }

            return result;
        }

        /// <summary>
        /// Removal is allowed only when no type, structure element or variable refers to the name,
        /// the collection is not empty and the parent, or the item itself when there is no parent,
        /// can be found.
        /// </summary>
        public bool CanRemove(string name, string parentName = null)
        {
            if (!this.IsComplexTypeReference(name))
            {
                if (this._varTypeDbConnector.VariableTypeCollection.Any())
                {
                    if (this.GetVariableTypeByName(parentName ?? name) != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the new data type is allowed, meaning no cycle. For a structure
        /// element the cycle is checked against its parent structure's full name, not against the
        /// element itself.
        /// </summary>
        public bool CheckForCircularDependency(IVariableType variableType, string newValueData)
        {
            if (variableType.VarTypeName == UdtTypes.StructureElement)
            {
                return !DataTypeHasCircularDependency(newValueData, (variableType.Parent as IVariableType)?.FullName);
            }
            else
            {
                return !DataTypeHasCircularDependency(newValueData, variableType.FullName);
            }
        }

        /// <summary>
        /// Every stored type is disposed before the collection is emptied.
        /// </summary>
        public void ClearElements()
        {
            foreach (var itm in _varTypeDbConnector.VariableTypeCollection)
            {
                itm?.Dispose();
            }

            _varTypeDbConnector.VariableTypeCollection.Clear();
        }

        public void CreatePasteVariableTypeFailureInformation(string key, IEnumerable<string> ignoredVariable)
        {
            // The ignored names are joined with commas into a single feedback message parameter.
            this.CreateFeedbackInformation(key, new object[] { string.Join(",", ignoredVariable) });
        }

        /// <summary>
        /// Builds a type from serialized data, links it to its parent, and for a new paste gives it
        /// fresh ids and a free name that is recorded on the matching UdtPasteInfo. Element type
        /// references are then remapped to the new names of other pasted types.
        /// </summary>
        public IVariableType CreateVariableTypeFromJsonData(IDictionary<string, object> data, bool isNew = false, List<UdtPasteInfo> udtPasteInfo = null)
        {
            IVariableType variableType = this._variableTypeFactory?.CreateVariableTypeFromData(data);

            if (variableType != null)
            {
                string parent = string.Empty;
                // Arrays never get a parent; any other type that has a Parent entry is attached as
                // a child of the stored type with that name.
                if (!variableType.VarTypeName.Equals(UdtTypes.Array) && data.TryGetValue("Parent", out parent))
                {
                    var parentType = this.GetVariableTypeByName(parent);
                    _variableTypeFactory?.AddChildType(parentType, variableType, data);
                }

                if (isNew)
                {
                    // When isNew is set, udtPasteInfo is required and must contain an entry for
                    // this type's name, otherwise ArgumentNullException is thrown.
                    var udtPaste = (udtPasteInfo ?? throw new ArgumentNullException(nameof(udtPasteInfo))).FirstOrDefault(x => x.Name == variableType.Name) ?? throw new ArgumentNullException();

                    // Children get consecutive ids after the structure's id: if the next free id
                    // is 10, the structure gets 10 and its first two children get 11 and 12.
                    int id = variableType.Id = this.EmptyId;

                    if (variableType.VarTypeName.Equals(UdtTypes.Structure))
                    {
                        // isPaste true makes the naming helper start from the original name rather
                        // than name plus "1".
                        variableType.Name = this.GetNewNameOnDataType(variableType.Name, CopyModelType.Structure, true);
                        udtPaste.NewName = variableType.Name;
                        foreach (var strNode in variableType.Children)
                        {
                            strNode.Id = ++id;
                        }
                    }
                    else if (variableType.VarTypeName.Equals(UdtTypes.Array))
                    {
                        variableType.Name = this.GetNewNameOnDataType(variableType.Name, CopyModelType.Array, true);
                        udtPaste.NewName = variableType.Name;
                    }
                }

                // Only types without a parent are stored at the top level; children stay inside
                // their parent.
                if (string.IsNullOrEmpty(parent))
                {
                    _varTypeDbConnector.AddElement(variableType);
                }

                this.IsModified = true;

                // Arrays and elements refer to another type, so their element type name is
                // refreshed, and remapped on paste.
                if (variableType.VarTypeName.Equals(UdtTypes.Array) || variableType.VarTypeName.Equals(UdtTypes.StructureElement))
                {
                    this.RefreshVariableTypes(variableType, isNew, udtPasteInfo);
                }

                if (variableType.Children?.Count > 0)
                {
                    foreach (var node in variableType.Children)
                    {
                        this.RefreshVariableTypes(node, isNew, udtPasteInfo);
                    }
                }
            }

            return variableType;
        }

        /// <summary>
        /// Creating the table is left entirely to the connector.
        /// </summary>
        public void CreateVariableTypeTable(IDbConnection connection)
        {
            _varTypeDbConnector.CreateVariableTypeTableTemp(connection);
        }

        /// <summary>
        /// Recursive test of whether dataTypeToBeAdded is concernedDataType or reaches it through
        /// element types. It returns false when concernedDataType is not stored, and also when
        /// dataTypeToBeAdded is not stored, so built-in types never form a cycle.
        /// </summary>
        public bool DataTypeHasCircularDependency(string dataTypeToBeAdded, string concernedDataType)
        {
            if (this.GetVariableTypeByName(concernedDataType) == null)
            {
                return false;
            }

            IVariableType variableType = this.GetVariableTypeByName(dataTypeToBeAdded);

            if (variableType != null)
            {
                if (dataTypeToBeAdded == concernedDataType)
                {
                    return true;
                }

                var isStruct = variableType.VarTypeName == UdtTypes.Structure;

                // For a structure every child's element type is followed; for an array the array's
                // own element type is followed, so S to array A of S is caught two levels down.
                foreach (var itm in _varTypeDbConnector.VariableTypeCollection)
                {
                    if (itm.FullName.ToUpper(CultureInfo.InvariantCulture).Equals(dataTypeToBeAdded.ToUpper(CultureInfo.CurrentCulture)))
                    {
                        if (isStruct && itm.Children != null)
                        {
                            foreach (var child in itm.Children)
                            {
                                if (DataTypeHasCircularDependency(child.ElementTypeName, concernedDataType))
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            if (DataTypeHasCircularDependency(variableType.ElementTypeName, concernedDataType))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check Suggested New Name Exist or Not
        /// </summary>
        /// <param name="suggestedNewName">
        /// suggested name
        /// </param>
        /// <param name="modelType">
        /// modeltype of the name
        /// </param>
        /// <param name="parentId">
        /// The parentId.
        /// </param>
        /// <param name="additionalInfo">
        /// The additionalInfo.
        /// </param>
        /// <returns>
        /// check wether the suggeted name exist or not in the current object collection
        /// </returns>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = default(int?), object additionalInfo = null)
        {
            switch (modelType)
            {
                case CopyModelType.Array:
                    return _varTypeDbConnector.VariableTypeCollection.Where(x => x.VarTypeName == UdtTypes.Array).Select(x => x.Name).ToList().Contains(suggestedNewName);

                case CopyModelType.Structure:
                    return _varTypeDbConnector.VariableTypeCollection.Where(x => x.VarTypeName == UdtTypes.Structure).Select(x => x.Name).ToList().Contains(suggestedNewName);

                case CopyModelType.Variable:
                    var structureElement = _varTypeDbConnector.VariableTypeCollection.Where(x => x.Id == parentId).FirstOrDefault();
                    if (structureElement != null)
                    {
                        return structureElement.Children.Select(x => x.Name).ToList().Contains(suggestedNewName);
                    }

                    return false;

                default:
                    return false;
            }
        }

        /// <inheritdoc />
        public IVarTypeFolder GetFolderById(int id)
        {
            // Every folder lookup publishes a data-changed event, including each recursive step in
            // GetFullName.
            this.EventPublisher.Publish<VariableTypeServiceDataChangedArgs>(new VariableTypeServiceDataChangedArgs());
            IVarTypeFolder result;
            _varTypeDbConnector.VariableTypeCollection.TryFindVariableTypeFolderById(id, out result);
            return result;
        }

        /// <inheritdoc />
        public IVarTypeFolder GetFolderByName(string name)
        {
            this.EventPublisher.Publish<VariableTypeServiceDataChangedArgs>(new VariableTypeServiceDataChangedArgs());
            IVarTypeFolder result;
            _varTypeDbConnector.VariableTypeCollection.TryFindVariableTypeFolderByName(name, out result);
            return result;
        }

        /// <summary>
        /// Builds the qualified name from the folder path plus the name; structure elements also
        /// include the parent's name. For example, element "x" of structure "S" at folder 0 gives
        /// "S.x", because folder 0 adds no prefix.
        /// </summary>
        public string GetFullName(IVariableType variableType)
        {
            if (variableType.VarTypeName == UdtTypes.StructureElement)
            {
                return this.GetFullName(variableType.FolderId, true) + (variableType.Parent as IVariableType)?.Name + "." + variableType.Name;
            }
            else
            {
                return this.GetFullName(variableType.FolderId, true) + variableType.Name;
            }
        }

        /// <summary>
        /// Recursively builds a folder path from the folder's name and its parent folders' names,
        /// joined by dots. An unknown folder gives an empty name.
        /// </summary>
        public string GetFullName(int folderId, bool appendDot = false)
        {
            string fullName = string.Empty;

            IVarTypeFolder varTypeFolder = this.GetFolderById(folderId);
            if (varTypeFolder != null)
            {
                fullName = varTypeFolder.Name;
                if (varTypeFolder.ParentId > 0)
                {
                    if (this.GetFolderById(varTypeFolder.ParentId) != null)
                    {
                        string parentName = this.GetFullName(varTypeFolder.ParentId);
                        if (!string.IsNullOrEmpty(parentName))
                        {
                            fullName = fullName + "." + parentName;
                        }
                    }
                }
            }

            // The trailing dot is only added for a real folder, so types at the top level get no
            // leading dot.
            if (appendDot && folderId != 0)
            {
                return fullName + ".";
            }

            return fullName;
        }

        /// <summary>
        /// Gets the new name on data type.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <param name="copyModelType">The data type.</param>
        /// <param name="isPaste">if set to <c>true</c> [data type is paste name]</param>
        /// <returns>
        /// New name on data type.
        /// </returns>
        public string GetNewNameOnDataType(string dataType, CopyModelType copyModelType, bool isPaste = false, int? parentId = default(int?))
        {
            // For a new item the search starts from dataType plus "1", for example "Array" becomes
            // "Array1"; on paste it starts from the pasted name itself. The helper uses this
            // service's DoesSuggestedNameExist to test candidates.
            if (!isPaste)
            {
                return NamingServiceHelper.GetNextAvailableName(this, dataType + "1", MAX_VARIABLES_COUNT, copyModelType, parentId);
            }
            else
            {
                return NamingServiceHelper.GetNextAvailableName(this, dataType, MAX_VARIABLES_COUNT, copyModelType, parentId);
            }
        }

        /// <summary>
        /// Method to get structure element
        /// </summary>
        /// <param name="id">      Id of element to search    </param>
        /// <returns> return IVaraibleType of requested element id </returns>
        public IVariableType GetStructureElementById(int id)
        {
            IVariableType element = null;
            // Only the direct children of each top-level type are searched, and the first child
            // with the id is returned.
            foreach (var word in this._varTypeDbConnector.VariableTypeCollection)
            {
                element = word.Children.FirstOrDefault(x => x.Id == id);
                if (element != null)
                {
                    break;
                }
            }

            return element;
        }

        public string GetSuggestedName(string suggestedName, CopyModelType modelType)
        {
            return string.Empty;
        }

        /// <summary>
        /// Lists the top-level types that directly use typeName: arrays by their element type, and
        /// structures through any child, each structure added once.
        /// </summary>
        public IList<IVariableType> GetVariableTypeByElementType(string typeName)
        {
            var types = new List<IVariableType>();
            foreach (var itm in this._varTypeDbConnector.VariableTypeCollection)
            {
                if (itm.VarTypeName == UdtTypes.Array && itm.ElementTypeName == typeName)
                {
                    types.Add(itm);
                }

                if (itm.VarTypeName == UdtTypes.Structure && itm.Children.Any())
                {
                    foreach (var child in itm.Children)
                    {
                        if (child.ElementTypeName == typeName && !types.Contains(itm))
                        {
                            types.Add(itm);
                        }
                    }
                }
            }

            return types;
        }

        /// <summary>
        /// Get all UDT data along with child info from given UDT name.
        /// </summary>
        /// <param name="data"> The data.   </param>
        /// <param name="varType"> The type.   </param>
        public void GetVariableTypeInfo(ref Dictionary<string, object> data, IVariableType varType)
        {
            // Walks the chain of element types, adding each stored type's save dictionary keyed by
            // full name. When the chain ends at a structure, it recurses into every child whose
            // element type is user-defined. GetJsonData skips keys already present, so a shared
            // type is written once.
            while (varType != null)
            {
                // A structure element is not stored itself, so its element type is looked up;
                // other types are looked up under their own full name.
                var type = varType.VarTypeName ==
                    UdtTypes.StructureElement ? this.GetVariableTypeByName(varType.ElementTypeName) :
                    this.GetVariableTypeByName(varType.FullName);

                if (type != null)
                {
                    GetJsonData(ref data, type);
                    varType = this.GetVariableTypeByName(type.ElementTypeName);
                }
                else
                {
                    varType = null;
                }

                if (type != null && varType == null && type.VarTypeName == UdtTypes.Structure)
                {
                    foreach (var child in type.Children.Where(x => this.GetVariableTypeByName(x.ElementTypeName) != null))
                    {
                        this.GetVariableTypeInfo(ref data, child);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the variable type information.
        /// </summary>
        /// <param name="varTypeContent">Content of the variable type.</param>
        /// <param name="variableType">Type of the variable.</param>
        /// <returns>returns true/false</returns>
        public bool GetVariableTypeInfo(Dictionary<string, object> varTypeContent, string variableType, bool isPaste)
        {
            // Decides whether pasted data can replace the stored type of the same name by
            // comparing it with the stored definition along the element type chain. varTypeContent
            // must contain an entry for each stored type's full name that is visited, or the
            // indexer throws.
            bool CanReplace = false;
            var varType = this.GetVariableTypeByName(variableType);

            while (varType != null)
            {
                // On paste a stored type that would be hidden from selection cannot be replaced.
                if (isPaste && !this.CanShowType(varType))
                {
                    CanReplace = false;
                    break;
                }

                var dictionaryData = varTypeContent[varType.FullName] as IDictionary<string, object>;
                var elementTypesList = this._variableTypeFactory.GetPropertiesFromData(dictionaryData);
                // Arrays match only when both dimensions and element type name equal the pasted
                // values, such as "3" and "INT" on each side; the walk then moves to the element
                // type, and ends with a built-in one.
                if (varType.VarTypeName == UdtTypes.Array)
                {
                    var dimensions = (elementTypesList.First(x => x.Name == "Dimensions")?.Value as IValueContainer)?.Data?.ToString();
                    CanReplace = varType.Dimensions == dimensions;
                    var elementTypeName = (elementTypesList.First(x => x.Name == "ElementTypeName")?.Value as IValueContainer)?.Data?.ToString();
                    CanReplace = CanReplace ? varType.ElementTypeName == elementTypeName : false;

                    if (!CanReplace)
                    {
                        break;
                    }

                    varType = this.GetVariableTypeByName(varType.ElementTypeName);
                }
                else if (varType.VarTypeName == UdtTypes.Structure || varType.VarTypeName == UdtTypes.StructureElement)
                {
                    if (varType.VarTypeName == UdtTypes.StructureElement)
                    {
                        string elementTypeName = (elementTypesList.First(x => x.Name == "ElementTypeName")?.Value as IValueContainer)?.Data?.ToString();
                        // Follows the pasted element type chain for a structure element until an
                        // entry without an element type name is reached; each step needs a
                        // matching key in varTypeContent.
                        while (elementTypeName != null)
                        {
                            if (isPaste && !this.CanShowType(varType))
                            {
                                CanReplace = false;
                                break;
                            }

                            dictionaryData = varTypeContent[elementTypeName] as IDictionary<string, object>;
                            elementTypesList = this._variableTypeFactory.GetPropertiesFromData(dictionaryData);
                            elementTypeName = (elementTypesList.First(x => x.Name == "ElementTypeName")?.Value as IValueContainer)?.Data?.ToString();
                        }
                    }

                    // A structure, or the end of an element chain, is decided by comparing its
                    // children, which ends the walk.
                    CanReplace = this.GetStructureInfo(varTypeContent, varType, dictionaryData, isPaste);
                    break;
                }
            }

            return CanReplace;
        }

        /// <summary>
        /// Method to check if this type name in user defined Type
        /// </summary>
        /// <param name="typeName">      variable type name to search    </param>
        /// <returns> return true if present else false </returns>
        public bool IsComplexTypeReference(string typeName)
        {
            if (this.GetVariableTypeByName(typeName) != null)
            {
                // If this variable type is used as base of any Array or ArrayElement type, then it cannot be deleted
                var aryExists = this._varTypeDbConnector.VariableTypeCollection.FirstOrDefault(x => x.ElementTypeName == typeName);
                if (aryExists != null)
                {
                    return true;
                }

                // If this variable type is used as base of any Complex variable, then it cannot be deleted
                var uvtTypes = this._varTypeDbConnector.VariableTypeCollection?.Where(x => x.VarTypeName == UdtTypes.Structure);
                if (uvtTypes.Any())
                {
                    foreach (var itm in uvtTypes)
                    {
                        if (itm.Children.FirstOrDefault(x => x.ElementTypeName == typeName) != null)
                        {
                            return true;
                        }
                    }
                }

                // If this type is already used to create any variable, then it cannot be deleted
                var variable = this._targetService?.VariableService?.Variables?.FirstOrDefault(x => x.DataType == typeName);

                if (variable != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public bool IsInvalidError(VariableTypeFeedbackItem typeFeedbackItem)
        {
            // Structure elements are found among children and other types among top-level entries,
            // so the feedback type string picks the search.
            IVariableType element;
            if (typeFeedbackItem.Type == UdtTypes.StructureElement.ToString())
            {
                element = this.GetStructureElementById(typeFeedbackItem.VariableID);
            }
            else
            {
                element = this.GetVariableTypeById(typeFeedbackItem.VariableID);
            }

            // A feedback item whose model no longer exists is removed from the feedback list and
            // reported as invalid.
            if (element == null)
            {
                List<VariableTypeFeedbackItem> vltypeList = new List<VariableTypeFeedbackItem>();
                vltypeList.Add(typeFeedbackItem);
                this.RemoveInvalidError(vltypeList);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check this structure in contained in structure
        /// </summary>
        /// <param name="name">name of the structure element variable    </param>
        /// <param name="parentName">parent struct name     </param>
        /// <returns> returns true if contained in structure else false </returns>
        public bool IsStructureElementExist(string name, string parentName)
        {
            // The match on element names ignores case using the current culture.
            IVariableType structure = this.GetVariableTypeByName(parentName);
            if (structure == null)
            {
                return false;
            }

            return structure.Children.Any(x => string.Equals(x.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public bool IsVariableTypeExist(string type, bool IsSymbol)
        {
            // Goes through GetAllVariableTypes, so the check can rebuild the cached list and only
            // counts types currently offered for selection. The key must match exactly, including
            // case.
            string typeExists = GetAllVariableTypes(IsSymbol)?.FirstOrDefault(x => x.Key == type).Key;
            if (string.IsNullOrWhiteSpace(typeExists))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The collection is cleared and a clear event published before loading, so listeners drop
        /// old entries first. The loaded array and structure types are then passed to
        /// CreateFolderOnLoad.
        /// </summary>
        public void LoadVariableType(string path)
        {
            _varTypeDbConnector.VariableTypeCollection.Clear();
            this.EventPublisher.Publish<VariableTypeClearEvent>(new VariableTypeClearEvent(new List<IVariableType>()));
            _varTypeDbConnector.LoadVariableTypes(path);

            foreach (var type in _varTypeDbConnector.LoadArrayType(path))
            {
                this.CreateFolderOnLoad(type.Name, UdtTypes.Array, type.ElementTypeName, type.Dimensions);
            }

            foreach (var type in _varTypeDbConnector.LoadStructureType(path))
            {
                this.CreateFolderOnLoad(type.Name, UdtTypes.Structure);
            }
        }

        /// <summary>
        /// Disposes every type and folder and clears the dirty flag before the base class runs its
        /// own closing steps.
        /// </summary>
        public override void OnClosingProject()
        {
            this.ClearElements();
            foreach (var itm in _varTypeDbConnector.VariableTypeCollection.GetVariableTypeFolders())
            {
                itm?.Dispose();
            }

            this.IsDirty = false;
            base.OnClosingProject();
        }

        public override void OnProjectCreating(string path)
        {
            // The type list is marked for rebuild before the new project's types are loaded.
            this.islocalModifiedForValidType = true;
            this.LoadVariableType(path);
            base.OnProjectCreating(path);
        }

        public override void OnSavingProject()
        {
            // The connector's own collection is saved, which holds the same data as Save() below.
            _varTypeDbConnector.Save(this._varTypeDbConnector.VariableTypeCollection);
            base.OnSavingProject();
        }

        public void RaiseEventForAddedVariableTypes(IList<IVariableType> addedVariableTypes, AddedUdtType addedArrayType)
        {
            // An empty list raises no event and does not mark the service modified.
            if (addedVariableTypes.Count > 0)
            {
                this.EventPublisher.Publish<VariableTypeAddedEvent>(new VariableTypeAddedEvent(addedVariableTypes) { AddedVariableType = addedArrayType });
                this.IsModified = true;
            }
        }

        public void RaiseEventForVariableEditorRefresh()
        {
            this.EventPublisher.Publish(new VariableEditorRefreshOnUdtUndoEvent());
        }

        /// <summary>
        /// Removes the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parentName">parent UDT name</param>
        /// <param name="folderId">factory ID</param>
        /// <returns>Returns whether UDT is removed or not</returns>
        public bool Remove(string name, string parentName = null, int folderId = 0)
        {
            this.IsModified = true;
            if (folderId != 0 || !this.IsComplexTypeReference(name))
            {
                if (this._varTypeDbConnector.VariableTypeCollection.Any())
                {
                    IVariableType element;
                    if (folderId != 0)
                    {
                        IVarTypeFolder currentfolder = this.GetFolderById(folderId);
                        IVarTypeFolder folderToBeDeleted;
                        if (currentfolder != null)
                        {
                            // A child folder with the name takes priority over a type of the same
                            // name in that folder.
                            folderToBeDeleted = this._varTypeDbConnector.VariableTypeCollection.GetAllChildFolders(currentfolder.ID).FirstOrDefault(x => x.Name == name);
                            if (folderToBeDeleted != null)
                            {
                                this.ClearErrorFromFeedbackZone(folderToBeDeleted as IValidate);
                                _varTypeDbConnector.VariableTypeCollection.RemoveVariableTypeFolder(folderToBeDeleted);
                                folderToBeDeleted?.Dispose();
                            }
                            else
                            {
                                element = this._varTypeDbConnector.VariableTypeCollection.FindVariableTypeInFolder(currentfolder.ID, name);
                                if (element != null)
                                {
                                    this.ClearErrorFromFeedbackZone(element as IValidate);
                                }

                                _varTypeDbConnector.VariableTypeCollection.RemoveVariableType(element);
                                element?.Dispose();
                            }
                        }

                        // The folder path returns true whether or not anything matched.
                        return true;
                    }
                    else
                    {
                        element = null;
                        if (parentName != null)
                        {
                            element = this.GetVariableTypeByName(parentName);
                            if (element != null)
                            {
                                // Errors of the element are withdrawn from feedback before it is
                                // detached, published as removed and disposed.
                                var structElement = element.Children.FirstOrDefault(x => x.FullName == name);
                                if (structElement != null)
                                {
                                    this.ClearErrorFromFeedbackZone(structElement as IValidate);
                                }

                                element.Children.Remove(structElement);
                                this.EventPublisher.Publish<VariableTypeRemovedEvent>(new VariableTypeRemovedEvent(new List<IVariableType>() { structElement }));
                                structElement?.Dispose();
                            }
                        }
                        else
                        {
                            element = this.GetVariableTypeByName(name);
                            if (element != null)
                            {
                                // Errors of all children are withdrawn too, since they leave the
                                // collection together with their structure.
                                element.Children?.ForEach(x => this.ClearErrorFromFeedbackZone(x as IValidate));
                                this.ClearErrorFromFeedbackZone(element as IValidate);
                                _varTypeDbConnector.RemoveElement(element);
                                this.EventPublisher.Publish<VariableTypeRemovedEvent>(new VariableTypeRemovedEvent(new List<IVariableType>() { element }));
                                element?.Dispose();
                            }
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public bool RemoveFolderById(int folderId)
        {
            // Folder id 0 is the top level and is never removed.
            if (folderId != 0)
            {
                var folder = this.GetFolderById(folderId);
                if (this.RemoveFolders(folder))
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public bool RemoveFolderByName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var folderByName = this.GetFolderByName(name);

                if (this.RemoveFolders(folderByName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the user-defined types through the connector.
        /// </summary>
        public void Save()
        {
            _varTypeDbConnector.Save(this.GetUserDefinedVariableTypes());
        }

        /// <summary>
        /// Dislay errors
        /// </summary>
        /// <param name="variableType">variable used</param>
        /// <param name="errors">set of errors</param>
        public void ShowErrors(IVariableType variableType, List<ErrorIdentifier> errors)
        {
            List<IFeedbackItem> existingFeedbackItem = new List<IFeedbackItem>();
            List<IFeedbackItem> newFeedbackItems = new List<IFeedbackItem>();

            newFeedbackItems.Add(this.CreateFeedbackItem(errors[0], "ElementTypeName"));
            this.EventPublisher.Publish(new Models.Events.ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(existingFeedbackItem.ToArray(), newFeedbackItems.ToArray())));
        }

        /// <summary>
        /// Maps a feedback item back to its model: structure elements are searched among children,
        /// other types by id in the connector. Items of any other feedback type give null.
        /// </summary>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            VariableTypeFeedbackItem variableTypeFeedback = feedbackItem as VariableTypeFeedbackItem;
            IValidate validateItem = null;
            if (variableTypeFeedback != null)
            {
                validateItem = variableTypeFeedback.Type == UdtTypes.StructureElement.ToString() ?
                this.GetStructureElementById(variableTypeFeedback.VariableID) as IValidate :
                this._varTypeDbConnector.GetElementById(variableTypeFeedback.VariableID) as IValidate;
            }

            return validateItem;
        }

        /// <summary>
        /// Every item is created with the "VariableTypes" source and id 0, and extra parameters are
        /// not used.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            return new VariableTypeFeedbackItem(error, "VariableTypes", 0, propertyName);
        }

        /// <summary>
        /// Entries are keyed by full name and the first one written wins.
        /// </summary>
        private static void GetJsonData(ref Dictionary<string, object> dict, IVariableType selectedVarType)
        {
            if (!dict.Keys.Contains(selectedVarType.FullName))
            {
                dict.Add(selectedVarType.FullName, selectedVarType.GetSaveDictionary());
            }
        }

        private void AddToFolder(int folderId, IVariableType arrayType)
        {
        }

        /// <summary>
        /// An array can be pasted when its name passes IsNameValid and its element type is either
        /// another pasted type that can be pasted, a built-in type other than NONE, or a stored
        /// type the pasted data can replace. A pasted element type already checked reuses its
        /// recorded result.
        /// </summary>
        private bool CanPasteArray(IDictionary<string, object> data,
            Dictionary<string, object> udtTypesList, List<UdtPasteInfo> udtNames, List<IDictionary<string, object>> pasteableItems)
        {
            string type = (this._variableTypeFactory.GetPropertiesFromData(data).First(x => x.Name == "ElementTypeName")?.Value as IValueContainer)?.Data
                ?.ToString();
            var udtPasteInfo = udtNames.FirstOrDefault(x => x.Name == type);

            if (!this.IsNameValid(data))
            {
                return false;
            }

            if (udtPasteInfo != null)
            {
                if (udtPasteInfo.CanPaste != null)
                {
                    return (bool)udtPasteInfo.CanPaste;
                }
                else
                {
                    // The referenced pasted type is checked first; udtTypesList must contain it
                    // under that name.
                    return this.CanPaste(udtTypesList[type] as IDictionary<string, object>, udtTypesList, udtNames, pasteableItems);
                }
            }

            VariableTypes enumValue;
            if (Enum.TryParse<VariableTypes>(type, out enumValue) && enumValue != VariableTypes.NONE)
            {
                return true;
            }

            if (this.GetVariableTypeInfo(udtTypesList, type, true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A structure needs a Children entry holding a List of child dictionaries, or an exception
        /// is thrown. A structure with no children can always be pasted. Each child needs a valid
        /// name and an element type that passes the same three tests as for arrays.
        /// </summary>
        private bool CanPasteStructure(IDictionary<string, object> data,
            Dictionary<string, object> udtTypesList, List<UdtPasteInfo> udtNames, List<IDictionary<string, object>> pasteableItems)
        {
            bool canPaste = false;
            if (!data.ContainsKey("Children"))
            {
                return false;
            }

            if (!this.IsNameValid(data))
            {
                return false;
            }

            var children = data["Children"] as List<object> ?? throw new InvalidOperationException("Variable type Children is null ");
            var childrenData = children.ToDictionary(x => x, x => x);
            if (children.Count == 0)
            {
                return true;
            }

            foreach (var item in childrenData)
            {
                string type;
                var variableTypes = item.Value as IDictionary<string, object>;
                if (!this.IsNameValid(variableTypes))
                {
                    return false;
                }

                type = (this._variableTypeFactory.GetPropertiesFromData(variableTypes).First(x => x.Name == "ElementTypeName")?.Value as IValueContainer)?.Data?.ToString();
                if (type != null)
                {
                    var udtPasteInfo = udtNames.FirstOrDefault(x => x.Name == type);
                    if (udtPasteInfo != null)
                    {
                        if (udtPasteInfo.CanPaste != null)
                        {
                            return (bool)udtPasteInfo.CanPaste;
                        }
                        else
                        {
                            if (this.CanPaste(
                                udtTypesList[type] as IDictionary<string, object>, udtTypesList, udtNames, pasteableItems))
                            {
                                canPaste = true;
                                continue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    VariableTypes enumValue;
                    if (Enum.TryParse<VariableTypes>(type, out enumValue) && enumValue != VariableTypes.NONE)
                    {
                        canPaste = true;
                        continue;
                    }

                    if (this.GetVariableTypeInfo(udtTypesList, type, true))
                    {
                        canPaste = true;
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }

                // A child without an element type name rejects the whole structure.
                return false;
            }

            return canPaste;
        }

        /// <summary>
        /// Clears the error from feedback zone.
        /// </summary>
        /// <param name="item">The item.</param>
        private void ClearErrorFromFeedbackZone(IValidate item)
        {
            // The item's current errors are published as old errors so they leave the feedback
            // zone; a null item does nothing.
            if (item != null)
            {
                this.EventPublisher.Publish(Models.Events.ModelErrorStateChangedEvent.CreateOld(item.GetErrorsOrEmpty()));
            }
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="dataType">element type name</param>
        /// <param name="dimensions">dimensions</param>
        private void CreateFolderOnLoad(string name, UdtTypes type, string dataType = "", string dimensions = "3")
        {
            string[] folderNames = name.Split('.');
            int parentFolderId = 0;

            int lastIndex = folderNames.Length == 2 ? folderNames.Length - 1 : folderNames.Length - 2;
            for (int i = 0; i < lastIndex - 2; i++)
            {
                parentFolderId = this.AddVarTypeFolder(folderNames[i], parentFolderId).ID;
            }

            var udtType = this.GetVariableTypeByName(folderNames[folderNames.Length - 1]);
            this.AddToFolder(parentFolderId, udtType);
        }

        /// <summary>
        /// Compares the pasted children with the stored structure's children position by position.
        /// Counts, names and element types must all match; a user-defined element type is compared
        /// in turn through GetVariableTypeInfo, and a built-in one is accepted. Two empty lists
        /// match; different counts return false.
        /// </summary>
        private bool GetStructureInfo(Dictionary<string, object> varTypeContent, IVariableType element, IDictionary<string, object> elementTypesList, bool isPaste)
        {
            bool CanReplace = false;
            if (!elementTypesList.ContainsKey("Children"))
            {
                return false;
            }

            var children = elementTypesList["Children"] as List<object>;
            var childrenData = children.ToDictionary(x => x, x => x);
            string elementTypeName = string.Empty;
            if (children.Count == element.Children.Count)
            {
                if (!children.Any())
                {
                    return true;
                }

                // Children without an element type name are left out, so positions are matched
                // against this filtered list.
                var childrenDataList = element.Children.Where(x => x.ElementTypeName != null).ToList();
                int count = 0;
                foreach (var itm in childrenData)
                {
                    var variableTypes = itm.Value as IDictionary<string, object>;
                    var properties = _variableTypeFactory.GetPropertiesFromData(variableTypes);
                    var structureElementName = string.Empty;
                    if (variableTypes != null)
                    {
                        variableTypes.TryGetValue("Name", out structureElementName);
                    }

                    elementTypeName = (properties.First(x => x.Name == "ElementTypeName")?.Value as IValueContainer)?.Data?.ToString();

                    if (elementTypeName != null)
                    {
                        if (childrenDataList[count].Name == structureElementName &&
                           childrenDataList[count].ElementTypeName == elementTypeName)
                        {
                            if (this.GetVariableTypeByName(elementTypeName) != null)
                            {
                                CanReplace = this.GetVariableTypeInfo(varTypeContent, elementTypeName, isPaste);
                                if (!CanReplace)
                                {
                                    return false;
                                }

                                count++;
                                continue;
                            }
                            else
                            {
                                VariableTypes enumValue;
                                if (Enum.TryParse<VariableTypes>(elementTypeName, out enumValue) && enumValue != VariableTypes.NONE)
                                {
                                    count++;
                                    CanReplace = true;
                                    continue;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    return false;
                }
            }

            return CanReplace;
        }

        /// <summary>
        /// Returns false when data has a Name that ValidationHelper.NameValidation returns true
        /// for. Data with no Name entry returns true.
        /// </summary>
        private bool IsNameValid(IDictionary<string, object> data)
        {
            string name;
            if (data.TryGetValue("Name", out name) && ValidationHelper.NameValidation(name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the element type name from the type's properties and, on paste, swaps in the new
        /// name of a renamed pasted type. For example, if "S" was pasted as "S1", an array of "S"
        /// is changed to refer to "S1".
        /// </summary>
        private void RefreshVariableTypes(IVariableType variableType, bool isNew = false, List<UdtPasteInfo> udtPasteInfo = null)
        {
            var typeName = variableType.Properties["ElementTypeName"].ToString();
            if (isNew)
            {
                var udtPaste = udtPasteInfo.FirstOrDefault(x => x.Name == typeName);
                if (udtPaste != null)
                {
                    typeName = udtPaste.NewName;
                }
            }

            this._variableTypeFactory.RefreshTypeNames(variableType, this._varTypeDbConnector.VariableTypeCollection.Select(x => x.Name).ToList());
            variableType.SetElementTypeNameValue(typeName, false);
        }

        private void RemoveAllChildFolders(IVarTypeFolder folder)
        {
            // The child folders are copied to a list first, so removing them does not change the
            // sequence being enumerated.
            foreach (var itm in this._varTypeDbConnector.VariableTypeCollection.GetAllChildFolders(folder.ID).ToList())
            {
                this._varTypeDbConnector.VariableTypeCollection.RemoveVariableTypeFolder(itm);
            }
        }

        private void RemoveAllChildVarTypes(IVarTypeFolder folder)
        {
            // Copied to a list for the same reason; each type's errors, and its children's, are
            // withdrawn before it is removed from the connector.
            foreach (var itm in this._varTypeDbConnector.VariableTypeCollection.GetVariableTypesOfFolder(folder.ID).ToList())
            {
                this.ClearErrorFromFeedbackZone(itm as IValidate);
                if (itm.Children != null)
                {
                    foreach (var childtype in itm.Children)
                    {
                        this.ClearErrorFromFeedbackZone(childtype as IValidate);
                    }

                    this.EventPublisher.Publish<VariableTypeRemovedEvent>(new VariableTypeRemovedEvent(new List<IVariableType>() { itm }));
                }

                this._varTypeDbConnector.RemoveElement(itm);
                this.EventPublisher.Publish<VariableTypeRemovedEvent>(new VariableTypeRemovedEvent(new List<IVariableType>() { itm }));
            }
        }

        /// <summary>
        /// Removes child folders, then the types in the folder, then the folder itself, disposes it
        /// and marks the service modified. A null folder returns false with nothing changed.
        /// </summary>
        private bool RemoveFolders(IVarTypeFolder folder)
        {
            if (folder != null)
            {
                this.RemoveAllChildFolders(folder);
                this.RemoveAllChildVarTypes(folder);
                this._varTypeDbConnector.VariableTypeCollection.RemoveVariableTypeFolder(folder);
                folder?.Dispose();
                this.IsModified = true;
                return true;
            }

            return false;
        }
    }
    #endregion
}
