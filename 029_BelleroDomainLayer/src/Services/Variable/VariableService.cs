/*
 * Keeps the user's variables and their folders in an IVariableDbConnector and answers queries
 * against it: lookup by id or name, name-uniqueness checks against folders, equipment and
 * variables, and resolution of array element paths. The constructor subscribes to project events
 * so that driver, equipment, folder and type changes set IsDirty, and some also set IsModified.
 * Array paths are resolved in two passes: GetBaseVariableForArrayPathWithProperIndex walks the
 * path down to an element variable, then ReplaceArrayPathWithRetainIndex merges that element's
 * name with the requested indices. Services resolved through DomainServiceLocator are fetched
 * again on each property access rather than held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.DataLogging;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.DomainLayer.Services.Variable.Intellisense;
using Bellero.Logging;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Engine;

namespace Bellero.DomainLayer.Services.Variable {
	using System.Windows.Documents;
	using System.Windows.Threading;

	/// <summary> The Variable service maintains the collection of Variables that are created by the user </summary>
	internal partial class VariableService : CoreServiceBase,
		IProjectChangeHandlers, IVariableServiceInternal, ICodeGenerateService, INamingService,
		IVariableQueryProvider{
		public IVariableTypeService variableTypeService;
		private const string FOLDER_NAME_TEMPLATE = "Folder1";
		private const int InitialStringLength = 10;
		private const int InitialWStringLength = 5;
		private const string INTERNAL = "Internal";
		private const int MAX_FOLDERS_COUNT = 20;
		private const int MAX_SYMBOLFOLDER_COUNT = 10;
		private const string PropertyChangedCancelEvent = "PropertyChangedCancelEvent";
		private const string VARIABLE_NAME_TEMPLATE = "Var1";
		/// <summary>
		/// Device address properties keyed by string.
		/// </summary>
		private readonly Dictionary<string, IProperty> _deviceAddressProperties = new Dictionary<string, IProperty>();		IApplicationEnvService _applicationEnvService;
		IVariableDbConnector _dbConnector;
		ITargetService _targetService;
		private AlarmService alarmService;
		private ILoggingService loggingService;
		private int maxVariableCount;
		private IScriptAccessService scriptService;
		private IVariableFactory variableFactory;
		Dictionary<string, int> variableTypeRef = new Dictionary<string, int>();

		/// <summary> Initializes a new instance of the <see cref="VariableService" /> class. </summary>
		/// <param name="variableDbConnector"> The variable database connector. </param>
		/// <param name="_variableFactory"> The variable factory. </param>
		/// <param name="_variableTypeService">The variable type service.</param>
		/// <param name="script">The script.</param>
		/// <param name="targetService">The target service.</param>
        /// <param name="applicationEnvService">The application env service.</param>
		public VariableService(IVariableDbConnector variableDbConnector, IVariableFactory _variableFactory,
			IVariableTypeService _variableTypeService, IScriptAccessService script,ITargetService targetService, IApplicationEnvService applicationEnvService ) {
			// EventPublisher is read before any argument is stored, so it must already be set when
			// the constructor runs; the root folder and the event subscriptions below both depend
			// on it.
			if (this.EventPublisher == null) {
				throw new ArgumentNullException("EventPublisher");
			}
			this._dbConnector = variableDbConnector ?? throw new ArgumentNullException("variableDbConnector");
			this.variableFactory = _variableFactory;
			this.variableTypeService = _variableTypeService;
			this.scriptService = script ?? throw new ArgumentNullException("script");
            this._targetService = targetService;
            this._applicationEnvService = applicationEnvService;
            // When ApplicationLimits is null, maxVariableCount keeps its default of 0.
            if (this.ApplicationLimits != null) {
                this.maxVariableCount = this.ApplicationLimits.Variables;
			}
			// The root folder has ID 0, the same id that IsNameUniqueForFolder passes to
			// FindByName for top-level variables.
			this.Root = new VariableFolder(script,this.EventPublisher ) { ID = 0, Name = null };
			this.EventHandler.Subscribe<VariableServiceDataChangedArgs>(
				args => { this.IsDirty = true; });
			this.EventHandler.Subscribe<VariableFolderChangedArgs>(
				args => { this.IsDirty = true; });
			this.EventHandler.Subscribe<DriverRenamedEvent>(
				args => {
					this.IsDirty = true;
					this.IsModified = true;
				});
			this.EventHandler.Subscribe<EquipmentAddedEvent>(
				args => { this.IsDirty = true; });
			this.EventHandler.Subscribe<DriverModifiedBindingEvent>(
				args => {
					this.IsDirty = true;
					this.IsModified = true;
				});
			this.EventHandler?.Subscribe<VariableTypeServiceDataChangedEvent>(args => {
				this.IsDirty = true;
				this.IsModified = true;
			});
			this.EventHandler?.Subscribe<SymbolFolderRenamedEvent>(e => {
				this.SymbolFolderRenamed(e.OldName, e.NewName);
			});
			this.EventHandler.Subscribe<DriverRemovedEvent>(this.HandleDriverRemoved);
			this.EventHandler.Subscribe<EquipmentRemovedEvent>(this.HandleEquipmentRemoved);
			this.EventHandler.Subscribe<ValidateVariablesAfterBinding>(x => this.HandleDriverAdded(x.EventArgs));
			this.UpdateValidationFunctions();
		}

		#region Properties

		public bool CanAdd {get {return true;}}

		public bool CanAddFolder {get {return true;}}

		public IEnumerable<IVariableFolder> Folders => this.GetAllFolders();

		public bool IsVarTypePropertyChanged { get; set; }

		/// <summary> Gets the Root Local Folder.</summary>
		/// <value> The folder. </value>
		public IVariableFolder Root { get; private set; }

		public override IEnumerable<IValidate> ValidateTargets => this._dbConnector.Folders.OfType<IValidate>();

		public IVariableApplicationLimit VariableApplicationLimit {
			get { return DomainServiceLocator.Default.Resolve<IVariableApplicationLimit>(); }
		}

		/// <summary> Gets the Enumerator of Variables. </summary>
		public IEnumerable<IVariable> Variables => this.GetVariablesFromFolder();

		internal override ServiceType ServiceType => ServiceType.VariableService;

		private IDriverService DriverService {
			get { return DomainServiceLocator.Default.Resolve<IDriverService>(); }
		}

		/// <summary>
		/// Recomputed on every read by calling GetNextAvailableId(null), so two reads can return
		/// different ids if items are added in between.
		/// </summary>
		private int EmptyId => this.GetNextAvailableId(null);

		private IVariableImport importExport {
			get { return DomainServiceLocator.Default.Resolve<IVariableImport>(); }
		}

		private ISymbolLinkService SymbolLinkService {
			get { return DomainServiceLocator.Default.Resolve<ISymbolLinkService>(); }
		}

		private ITargetDeviceInfo TargetInfo => this._targetService.Target.TargetDeviceInfo;
        #endregion

        #region IQueryProvider Members

        public IVariableQueryProvider QueryProvider { get { return this; } }

		public bool ContainsName(string name) {
			return this.FindByName(name) != null;
		}

		public IVariable FindById(int id) {
			return this._dbConnector.Folders.FindVariableById(id);
		}

		public IVariable FindByName(string name, int folderId) {
			return this._dbConnector.Folders.FindVariableByName(name, folderId);
		}

		public IVariable FindByName(string name) {
			return this._dbConnector.GetElementByName(name);
		}

		public IVariable FindByName(string name, bool HandleCompatibility) {
			return this._dbConnector.Folders.FindVariableByName(name, HandleCompatibility);
		}

		public IReadOnlyList<IVariable> FindElementsByName(string name) {
			return this._dbConnector.FindElementsByName(name);
		}

		public IVariableFolder FindFolderById(int id, int parentFolderId = 0) {
			return this._dbConnector.Folders.TryFindItemById(id, parentFolderId);
		}

		public IVariableFolder FindFolderByName(string name) {
			// With no folders at all, returns null before TryFindItemByName is reached.
			if (!this._dbConnector.Folders.Any()) return null;
			this._dbConnector.Folders.TryFindItemByName(name, out var folder);
			return folder;
		}

		public IEnumerable<string> GetAllVariableFolderNames() {
			return this._dbConnector.Folders.Where(x=> !x.IsSymbolFolder).Select(x => x.Name);
		}

		public int GetAllVariableItemsCount() {
			return this._dbConnector.Folders.ActualVariableCount;
		}

		/// <summary>
		/// retainIndex goes to GetDefaultArrayPath, along with "*". If the path resolves to an
		/// element variable, its name is merged with the requested indices, and the merged name is
		/// looked up again. The result is null when either step fails.
		/// </summary>
		public IVariable GetBaseVariableForArrayPath(string arrayPath, bool retainIndex = false) {
			string defaultVariableArrayPath = GetDefaultArrayPath(arrayPath, "*", retainIndex);
			IVariable baseVariables = this.GetBaseVariableForArrayPathWithProperIndex(defaultVariableArrayPath);
			if (baseVariables != null) {
				string arrayPathWithProperIndex =
					ReplaceArrayPathWithRetainIndex(defaultVariableArrayPath, baseVariables);
				return FindByName(arrayPathWithProperIndex);
			}
			return null;
		}

		public IEnumerable<string> GetBoolVariableNames() {
			return this.Variables.Where(x =>x.VariableType == VariableTypes.BOOL).Select(x => x.FullName);
		}

		public string GetDefaultArrayPathWithProperIndex(string arrayPath, bool isSkipParentItem = false) {
			string defaultVariableArrayPath = GetDefaultArrayPath(arrayPath, "*", true);
			IVariable baseVariables = this.GetBaseVariableForArrayPathWithProperIndex(defaultVariableArrayPath);
			// With isSkipParentItem set and a base element that is itself a parent, it falls back
			// to the plain default path. If the merged name is not found, the result is null
			// rather than that fallback.
			if (baseVariables != null && (!isSkipParentItem || !baseVariables.IsParent)) {
				string arrayPathWithProperIndex =
					ReplaceArrayPathWithRetainIndex(defaultVariableArrayPath, baseVariables);
				return FindByName(arrayPathWithProperIndex)?.FullName;
			}
			return GetDefaultArrayPath(arrayPath);
		}

		public IVariableFolder GetFolderByName(string name, int parentFolderId) {
			if (!this._dbConnector.Folders.Any()) return null;
			return (this._dbConnector.Folders.FindFolderByName(name, parentFolderId));
		}

		public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count) {
			// The search context has two entries, a folder filter and a variable filter. The
			// variable filter chains a property filter, so matches can continue from a variable
			// into its properties.
			var context = new List<IFilterItem>();
			var VariablePropertyFilterHelper = new VariablePropertyFilterHelper();
			context.Add(new FolderFilterItem(this));
			context.Add(new VariableFilterItem(this) { NextItems = new List<IFilterItem> { new PropertyFilterItem(VariablePropertyFilterHelper) } });
			return this.ExecuteFilter(tokens, searchString, count, context);
		}

		public IReadOnlyList<IVariable> GetVariablesFromFolder(int folderId) {
			return this._dbConnector.Folders.GetVariablesFromFolder(folderId);
		}

		public IReadOnlyList<IVariable> GetVariablesFromFolder() {
			return this._dbConnector.Folders.GetVariablesFromFolder();
		}

		public bool IsEquipmentExists(string name) {
			if (this.DriverService?.GetEquipmentBasedOnName(name) != null) {
				return true;
			}			return false;
		}

		/// <summary>
		/// A folder name is rejected if it matches a folder or an equipment, a top-level variable
		/// in folder 0, or a variable in any folder. This is stricter than
		/// IsNameUniqueForVariableInFolder, which checks only one folder.
		/// </summary>
		public bool IsNameUniqueForFolder(string folderName) {
			if (this.IsFolderOrEquipmentExists(folderName)) {
				return false;
			}
			if (this.FindByName(folderName, 0) != null) {
				return false;
			}
			foreach (var folders in this._dbConnector.Folders) {
				if (this.FindByName(folderName, folders.ID) != null) {
					return false;
				}
			}
			return true;
		}

        public bool IsNameUniqueForVariableInFolder(string name, int folderId) {
			if (this.IsFolderOrEquipmentExists(name)) {
				return false;
			}
			if (this.FindByName(name, folderId) != null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Walks both strings in lockstep and copies matching characters. Where an index differs,
		/// the requested digits are kept, or the element's digits replace a non-digit placeholder.
		/// Any malformed or unmatched position yields string.Empty. The loop stops when either
		/// string ends, so a trailing remainder of the longer one is dropped.
		/// </summary>
		internal static string ReplaceArrayPathWithRetainIndex(string defaultVariableArrayPath,
			IVariable baseVariable) {
			StringBuilder arrayPathWithProperIndex = new StringBuilder();
			var baseVariableName = baseVariable?.FullName;
			if (string.IsNullOrEmpty(defaultVariableArrayPath) || string.IsNullOrEmpty(baseVariableName)) {
				return string.Empty;
			}

			var baseVariableNameLength = baseVariableName.Length;
			var defaultVariableArrayPathLength = defaultVariableArrayPath.Length;
			for (int baseArrayPathIndex = 0, arrayPathIndex = 0;
				baseArrayPathIndex < baseVariableNameLength && arrayPathIndex < defaultVariableArrayPathLength;
				arrayPathIndex++, baseArrayPathIndex++) {
				if (defaultVariableArrayPath[arrayPathIndex] == baseVariableName[baseArrayPathIndex]) {
					arrayPathWithProperIndex.Append(defaultVariableArrayPath[arrayPathIndex]);
				}
				else if (CharIsNumber.Contains(defaultVariableArrayPath[arrayPathIndex])) {
					CheckArrayIndexEnds(baseVariableNameLength, baseVariableName, ref baseArrayPathIndex);
					if (baseArrayPathIndex >= baseVariableNameLength) {
						return string.Empty;
					}
					arrayPathWithProperIndex.Append(defaultVariableArrayPath[arrayPathIndex]);
					arrayPathIndex++;
					while (arrayPathIndex < defaultVariableArrayPathLength) {
						if (defaultVariableArrayPath[arrayPathIndex] == ']' || defaultVariableArrayPath[arrayPathIndex] == ',') {
							// Stepping back one place lets the for-loop increment land both
							// indices on the ']' or ',' so that it is compared and copied as a
							// matching character. For example, if CharIsNumber holds digits,
							// "A[12]" against "A[0]" produces "A[12]".
							arrayPathIndex--;
							break;
						}
						if (!CharIsNumber.Contains(defaultVariableArrayPath[arrayPathIndex])) {
							return string.Empty;
						}
						arrayPathWithProperIndex.Append(defaultVariableArrayPath[arrayPathIndex]);
						arrayPathIndex++;
					}

					// Reaching the end of the path without finding ']' or ',' means the index was
					// never closed.
					if (arrayPathIndex >= defaultVariableArrayPathLength) {
						return string.Empty;
					}
				}
				else if (CharIsNumber.Contains(baseVariableName[baseArrayPathIndex])) {
					arrayPathWithProperIndex.Append(baseVariableName[baseArrayPathIndex]);
					baseArrayPathIndex++;
					while (baseArrayPathIndex < baseVariableNameLength) {
						if (baseVariableName[baseArrayPathIndex] == ']' || baseVariableName[baseArrayPathIndex] == ',') {
							baseArrayPathIndex--;
							break;
						}
						if (!CharIsNumber.Contains(baseVariableName[baseArrayPathIndex])) {
							return string.Empty;
						}
						arrayPathWithProperIndex.Append(baseVariableName[baseArrayPathIndex]);
						baseArrayPathIndex++;
					}
					if (baseArrayPathIndex >= baseVariableNameLength) {
						return string.Empty;
					}

					CheckArrayIndexEnds(defaultVariableArrayPathLength, defaultVariableArrayPath,
						ref arrayPathIndex);
					if (arrayPathIndex >= defaultVariableArrayPathLength) {
						return string.Empty;
					}
				}
				else {
					return string.Empty;
				}
			}
			return arrayPathWithProperIndex.ToString();
		}

		/// <summary>
		/// Moves index to the character just before the next ']' or ','. The caller's loop
		/// increment then lands on that delimiter. If none exists, index ends equal to length,
		/// which callers treat as failure.
		/// </summary>
		private static void CheckArrayIndexEnds(int length, string arrayPath, ref int index) {
			while (index < length) {
				if (arrayPath[index] == ']' || arrayPath[index] == ',') {
					index--;
					break;
				}
				index++;
			}
		}

		/// <summary>
		/// The element's name must have the same number of brackets and the same number of commas
		/// as the path built so far. This means the same count of index groups and dimensions.
		/// </summary>
		private static bool CheckBracketsAndCommaSame(string arrayPath, IPropertyObject variable) {
			var bracketCount = arrayPath.Count(c => c == '[' || c == ']');
			if (variable.Name.Count(c => c == '[' || c == ']') == bracketCount) {
				var commaCount = arrayPath.Count(c => c == ',');
				if (variable.Name.Count(c => c == ',') == commaCount) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Splits on '.' and merges every segment up to and including the first one containing '['
		/// back into a single dotted entry. Later segments are added one by one: "A.B[1].C" gives
		/// "A.B[1]" and "C". A path with no '[' at all yields an empty list.
		/// </summary>
		private static IEnumerable<string> GetSplitArrayVariableList(string defaultArrayPath,
			ref bool isDefaultArrayPathContainsExtraDots) {
			var defaultArrayPathSplit = defaultArrayPath.Split('.');
			// Empty segments come from leading, trailing or doubled dots. The flag makes the
			// caller reject the path.
			if (Array.Exists(defaultArrayPathSplit, p => p == string.Empty)) {
				isDefaultArrayPathContainsExtraDots = true;
			}
			var listDefaultArrayPathSplit = new List<string>();
			var isStringAdded = false;
			string propertyString = string.Empty;
			foreach (var segment in defaultArrayPathSplit) {
				if (!isStringAdded) {
					propertyString = propertyString + segment + ".";
					if (segment.Contains("[")) {
						isStringAdded = true;
						listDefaultArrayPathSplit.Add(propertyString.RemoveIfEndsWith(".",
							System.StringComparison.OrdinalIgnoreCase));
					}
					continue;
				}
				listDefaultArrayPathSplit.Add(segment);
			}
			return listDefaultArrayPathSplit;
		}

		private IVariable GetBaseVariableForArrayPathWithProperIndex(string defaultArrayPath) {
			// Only paths with both '[' and ']' are resolved; the text before the first '[' must
			// name an existing variable.
			if (!defaultArrayPath.Contains("[") || !defaultArrayPath.Contains("]")) {
				return null;
			}

			var variableName = defaultArrayPath.Substring(0, defaultArrayPath.IndexOf('['));
			IVariable variables = null;
			if (this.FindByName(variableName) != null) {
				bool isDefaultArrayPathContainsExtraDots = false;
				var variablePropsChain = GetSplitArrayVariableList(defaultArrayPath, ref isDefaultArrayPathContainsExtraDots);
				if (isDefaultArrayPathContainsExtraDots) {
					return null;
				}

				string propertyString = string.Empty;
				foreach (var variablePath in variablePropsChain) {
					if (variablePath.Contains("[")) {
						// The lookbehind splits after each ']' and keeps the bracket, so
						// "Arr[1][2]" becomes "Arr[1]" and "[2]". A piece with no name before '['
						// indexes the variable reached by the previous piece.
						var matchArr = System.Text.RegularExpressions.Regex.Split(variablePath, "(?<=[\\]])")
							.Where(s => s != String.Empty).ToArray();
						foreach (var finalstr in matchArr) {
							var groupName = finalstr.Substring(0, finalstr.IndexOf('['));
							string fullName = null;
							if (string.IsNullOrEmpty(groupName)) {
								fullName = variables?.FullName;
							}
							else {
								fullName = variables == null ? groupName : variables.FullName + "." + groupName;
							}
							variables = this.FindByName(fullName);
							if (variables != null) {
								propertyString += finalstr;
								// Only the first child is taken as the representative element. Its
								// name shape, not its actual index, decides whether descent
								// continues. For "Arr[1]", descent continues if the child's Name
								// has one '[', one ']' and no comma.
								var variable = variables.Children?.FirstOrDefault();
								if (variable == null)
									return null;
								if (CheckBracketsAndCommaSame(propertyString, variable)) {
									variables = variable;
								}
								else {
									return null;
								}
							}
							else {
								return null;
							}
						}
					}
					else {
						// A member segment after an indexed part is looked up as FullName + "." +
						// segment under the element reached so far.
						var fullName = variables == null ? variablePath : variables.FullName + "." + variablePath;
						propertyString += variablePath;
						variables = this.FindByName(fullName);
						if (variables == null) {
							return null;
						}
					}
				}
			}
			else {
				return null;
			}
			return variables;
		}

		/// <summary>
		/// Folder names are checked before equipment names. A missing DriverService counts as no
		/// equipment.
		/// </summary>
		private bool IsFolderOrEquipmentExists(string name) {
			if (this.GetFolderByName(name) != null) {
				return true;
			}
			if (this.DriverService?.GetEquipmentBasedOnName(name) != null) {
				return true;
			}
			return false;
		}


		/// <summary>
		/// With no folders at all, returns null without querying the connector.
		/// </summary>
		public IVariableFolder GetFolderByName(string name) {
			if (!this._dbConnector.Folders.Any()) return null;
			return (this._dbConnector.Folders.GetFolderByName(name));
		}

        #endregion

		public void AddElement(IVariableFolder element, int parentFolderId = 0) {
			this._dbConnector.AddElement(element, parentFolderId);
		}

		public void AddElement(IVariable variable) {
			if (variable == null) {
				throw new ArgumentNullException();
			}
			this._dbConnector.AddElement(variable);
		}

		/// <summary>
		/// Only top-level variables, those with no Parent, add to the reference count of their
		/// type. Child elements and members are skipped, so a structure or array counts once.
		/// </summary>
		public void AddReference(IVariableInternal variable, IVariableType variableType) {
			if (variable.Parent != null) {
				return;
			}
			var typeName = variableType.Name;
			this.UpdateReference(typeName, 1);
		}

		public string CalculateAddress(IEquipment equipment, string sourceAddress, int bitOffset, VariableTypes variableType) {
			// A negative offset returns string.Empty instead of being cast to uint, where -1 would
			// become 4294967295.
			if (bitOffset < 0) {
				return string.Empty;
			}
			return this.DriverService.CalculateAddress(equipment, sourceAddress, (uint)bitOffset, variableType);
		}

		public bool CalculateAddressOffset(IEquipment equipment, string sourceAddress, string nextAddress, uint duplicateCount, ref int bitOffset, VariableTypes variableType) {
			return this.DriverService.CalculateAddressOffset(equipment, sourceAddress, nextAddress, duplicateCount, ref bitOffset, variableType);
		}

		public bool CanAutoAllocateDeviceAddressDriver(IVariable variable) {
			// The variable's Source is treated as an equipment name. Auto-allocation requires that
			// equipment to sit directly under a driver and to yield device properties.
			var equipment = this.DriverService?.GetEquipmentBasedOnName(variable.Source);
			if (equipment != null && equipment.Parent is IDriver driver) {
				var deviceProperty = this.GetDeviceProperties(equipment, driver, variable);
				if (deviceProperty == null) {
					return false;
				}
				// The TryParse result is not checked. If DataType does not parse, dataType stays
				// default(VariableTypes).
				Enum.TryParse(variable.DataType, out VariableTypes dataType);
				return this.CanEnableDeviceAddress(variable, deviceProperty, dataType);
			}
			return false;
		}

		public bool CanCreate(string type) {
			// The calculator runs on the type first, but the answer comes from
			// VariableApplicationLimit.CanAdd alone.
			var countCalculator = new VariableCountCalculator(this.variableTypeService);
			countCalculator.CalculateVarCount(type);
			return this.VariableApplicationLimit.CanAdd(type);
		}
    }
}
