/*
 * Builds renamed copies of a range of variables for a duplicate operation and records them for
 * later creation. InitializeAsync must be awaited first: it loads the property-object factory, all
 * equipment names and the top-level folders, which CreateDuplicateObjects and CreateCopy depend
 * on. CreateDuplicateObjects resolves PageRequest and Range to variables, sorts them by name, and
 * seeds one unique-name generator per folder. It then runs NumberOfDuplicates copy rounds unless
 * the leaf total exceeds the limit. Copies are kept per source variable and in creation order, and
 * binding-generated copies are also tracked separately.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Duplicate;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableDuplicateContext : DuplicateContext
    {
        /// <summary>
        /// Copies grouped by their source variable. Its keys form SourceVariables.
        /// </summary>
        private readonly Dictionary<Variable, List<Variable>> _variablesToAdd;
        /// <summary>
        /// Only copies added through AddBindingGeneratedVariable, grouped by source.
        /// </summary>
        private readonly Dictionary<Variable, List<Variable>> _extraBindingVariablesToAdd;
        private ISet<DuplicateErrorItem> _errorItems;
        private RangeCollection _range;
        private IPropertyObjectFactory _propertyObjectFactory;
        /// <summary>
        /// Every copy put into _variablesToAdd, in insertion order. VariablesToCreate exposes this
        /// same list.
        /// </summary>
        private readonly List<Variable> _variablesTocreateInOrder;

        public VariableDuplicateContext(
            IVariableService service,
            StoreInfo store)
        {
            Service = service;
            StoreInfo = store;
            _variablesToAdd = new Dictionary<Variable, List<Variable>>();
            _extraBindingVariablesToAdd = new Dictionary<Variable, List<Variable>>();
            _variablesTocreateInOrder = new List<Variable>();
        }

        /// <summary>
        /// The argument is checked before any await, so the exception is thrown by the call itself
        /// rather than stored in the returned task.
        /// </summary>
        public Task InitializeAsync([NotNull]IServiceClientFactory serviceClientFactory)
        {
            if (serviceClientFactory == null)
            {
                throw new ArgumentNullException(nameof(serviceClientFactory));
            }

            return InitializeCoreAsync(serviceClientFactory);
        }

        private async Task InitializeCoreAsync(IServiceClientFactory serviceClientFactory)
        {
            // CreateCopy uses this factory, so it works only after initialization has completed.
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>(StoreInfo);

            var driverService = serviceClientFactory.GetInstance<IDriverService>(StoreInfo);
            var equipmentNames = await driverService
                .GetByFilterAsync<Equipment, string>(null, x => x.Name).ToListAsync().ConfigureAwait(true);
            AllEquipmentNames = equipmentNames;
            // Only folders with a null ParentId are loaded. They are keyed by name, and those
            // names are later reserved against new variable names.
            var folders = await Service.GetByFilterAsync<VariableFolder>(x => x.ParentId == null).
                ToDictionaryAsync(x => x.Name).ConfigureAwait(true);

            AllFolders = folders;
            // The same top-level folders, keyed by unique id instead of name.
            AllFoldersById = AllFolders.Values.ToDictionary(x => x.UniqueId);
        }

        /// <summary>
        /// Service instance.
        /// </summary>
        public IVariableService Service { get; }

        /// <summary>
        /// Store.
        /// </summary>
        public StoreInfo StoreInfo { get; }

        /// <summary>
        /// List of all equipment names in the project.
        /// </summary>
        public IList<string> AllEquipmentNames { get; private set; }

        /// <summary>
        /// Set of all folders in the variables store.
        /// </summary>
        public IDictionary<string , VariableFolder> AllFolders { get; private set; }

        public IDictionary<System.Guid, VariableFolder> AllFoldersById { get; private set; }

        /// <summary>
        /// Does the duplicate variable exceeded count.
        /// </summary>
        public bool HasDuplicateVariableExceededCount { get; set; }

        /// <summary>
        /// Page request.
        /// </summary>
        public PageRequest PageRequest { get; set; }

        /// <summary>
        ///   Range.
        /// </summary>
        public RangeCollection Range
        {
            get => _range;
            set
            {
                _range = value;
                OnPropertyChanged(nameof(Range));
            }
        }

        /// <summary>
        ///   Error items.
        /// </summary>
        public ISet<DuplicateErrorItem> ErrorItems
        {
            get => _errorItems;
            set => SetProperty(ref _errorItems, value);
        }

        /// <summary>
        /// Binding generated variables added, grouped by their source variable.
        /// </summary>
        public IReadOnlyDictionary<Variable, List<Variable>> ExtraBindingVariablesAdded
        {
            get
            {
                // Wraps the live dictionary without copying it, so later additions show through.
                // The inner lists stay mutable.
                return new ReadOnlyDictionary<Variable, List<Variable>>(_extraBindingVariablesToAdd);
            }
        }

        public IReadOnlyList<Variable> SourceVariables
        {
            get
            {
                // A fresh snapshot of the source keys on every access.
                return _variablesToAdd.Keys.ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Variables that needs to be created in the store for the add duplicate operation.
        /// </summary>
        public IReadOnlyList<Variable> VariablesToCreate
        {
            get
            {
                // Returns the underlying list itself, so callers see later additions and clears.
                return _variablesTocreateInOrder;
            }
        }

        /// <summary>
        /// The first copy for a source creates its list. Dictionary equality is by reference here,
        /// so only copies added to _variablesToAdd also enter the creation-order list.
        /// </summary>
        private void AddToCopy(
            IDictionary<Variable, List<Variable>> dictionary,
            Variable src,
            Variable copy)
        {
            if (!dictionary.ContainsKey(src))
            {
                dictionary[src] = new List<Variable>();
            }

            dictionary[src].Add(copy);
            if (Equals(dictionary, _variablesToAdd))
            {
                _variablesTocreateInOrder.Add(copy);
            }
        }

        /// <summary>
        /// Recording the copy in both maps means it is created with the others and also reported in
        /// ExtraBindingVariablesAdded.
        /// </summary>
        public void AddBindingGeneratedVariable(Variable src, Variable copy)
        {
            AddToCopy(_variablesToAdd, src, copy);
            AddToCopy(_extraBindingVariablesToAdd, src, copy);
        }

        public void ClearVariablesToAdd()
        {
            _variablesToAdd.Clear();
            _extraBindingVariablesToAdd.Clear();
            _variablesTocreateInOrder.Clear();
        }

        /// <summary>
        /// An unknown source yields an empty list, never null.
        /// </summary>
        public IReadOnlyList<Variable> GetVariablesToCreateForSource(Variable sourceVariable)
        {
            if (_variablesToAdd.TryGetValue(sourceVariable, out var results))
            {
                return results.AsReadOnly();
            }

            return new List<Variable>(0);
        }

        /// <summary>
        /// When the user do duplicate operation from the UI
        /// we add the elements and subelements as a copy using this method. This will also take care of adding the duplicated children elements.
        /// </summary>
        public async Task CreateDuplicateObjects()
        {
            // Clearing first keeps repeated calls from piling up copies from earlier runs.
            ClearVariablesToAdd();
            var source = await Service.GetIdsByRangeAsync<Variable>(PageRequest, Range).ConfigureAwait(true);
            var varList = new List<Variable>();
            await foreach (var item in Service.GetByIdsAsync<Variable>(source, GetOptions.Backup()).WithCancellation(CancellationToken.None))
            {
                varList.Add(item);
            }

            // Sorting by name fixes the order in which copies are named and recorded.
            varList = varList.OrderBy(v => v.Name).ToList();
            var variableNameParse = new Dictionary<Guid, UniqueNameGenerator>();
            var equipmentfolderNamesilterOutput = new HashSet<string>();
            equipmentfolderNamesilterOutput.AddRange(AllEquipmentNames);

            // Equipment and top-level folder names are reserved in every folder, so no copy can
            // take such a name.
            equipmentfolderNamesilterOutput.AddRange(AllFolders.Keys);
            foreach (var srcVariableFolderId in varList.Select(x => x.FolderId))
            {
                // Variables without a folder share one generator under Guid.Empty.
                var folderId = srcVariableFolderId ?? Guid.Empty;
                // Each folder's generator is built once, seeded with the names of that folder's
                // top-level variables (null ParentId) plus the reserved names.
                if (!variableNameParse.TryGetValue(folderId, out var folderNameFIlterOutput))
                {
                    folderNameFIlterOutput = new UniqueNameGenerator();
                    variableNameParse[folderId] = folderNameFIlterOutput;
                    var variableNamesInAFolder = await Service
                    .GetByFilterAsync<Variable, string>(x => x.FolderId == srcVariableFolderId && x.ParentId == null, x => x.Name).
                    ToHashSetAsync().ConfigureAwait(true);

                    // ensure that variable name should not conflict with folder name.
                    variableNamesInAFolder.AddRange(equipmentfolderNamesilterOutput);
                    folderNameFIlterOutput.SetUsedNames(variableNamesInAFolder);
                }
            }

            var lastUsedNameForVariable = new Dictionary<Variable, string>();
            // Counts leaves. A variable with children counts as the sum of its descendants'
            // leaves. For example, a structure with three childless members counts 3, and a plain
            // variable counts 1.
            var variableCount = GetActualCount(varList);

            // since there is no way to restrict the addDuplicate count from UI we are restricting it here.
            var actualCount = variableCount * NumberOfDuplicates;

            // Example: 2000 leaves with 5 duplicates gives 10000, which is allowed. With 6
            // duplicates it gives 12000, so the flag is set and nothing is copied.
            if (actualCount > 10000)
            {
                // The collections were cleared at the start, so in this case VariablesToCreate is
                // empty and the caller must check the flag.
                HasDuplicateVariableExceededCount = true;
                return;
            }

            // Each round copies every listed variable once. For example, 3 variables with 2
            // duplicates give 6 copies.
            for (uint i = 0; i < NumberOfDuplicates; i++)
            {
                CreateDuplicateCopies(varList, variableNameParse, lastUsedNameForVariable);
            }
        }

        /// <summary>
        /// Recurses through Children. Only childless variables contribute 1.
        /// </summary>
        private static int GetActualCount(IEnumerable<Variable> varList)
        {
            return varList.Sum(v => v.Children.Count == 0 ? 1 : GetActualCount(v.Children));
        }

        private void CreateDuplicateCopies(List<Variable> varList, Dictionary<Guid, UniqueNameGenerator> variableNameParse, Dictionary<Variable, string> lastUsedNameForVariable)
        {
            foreach (var v in varList)
            {
                var folderId = v.FolderId ?? Guid.Empty;
                if (!variableNameParse.TryGetValue(folderId, out var folderNameFilterOutput))
                {
                    // CreateDuplicateObjects prepares a generator for every folder in varList
                    // before the rounds start, so this is reached only if that setup was skipped.
                    throw new InvalidOperationException("Name generator not available");
                }
                // Later rounds base the name on the previous round's result for the same variable,
                // so each variable's names continue one sequence.
                var nameToBase = lastUsedNameForVariable.TryGetValue(v, out var lastUsedName) ? lastUsedName : v.Name;
                var nextName = folderNameFilterOutput.GetNextNameFromName(nameToBase);
                lastUsedNameForVariable[v] = nextName;
                var copy = CreateCopy(v, nextName);
                // Registering the name stops a later copy in the same folder from receiving it.
                folderNameFilterOutput.AddUsedName(nextName);
                AddToCopy(_variablesToAdd, v , copy);
            }
        }

        /// <summary>
        /// Copies the source through the property-object factory. It returns null if the copy is
        /// not a Variable. Otherwise it renames the copy and writes the new name into its
        /// children's parent name.
        /// </summary>
        public Variable CreateCopy(Variable source, string newName)
        {
            var variableCopy = _propertyObjectFactory.CreateCopy(source) as Variable;
            if (variableCopy != null)
            {
                variableCopy.Name = newName;

                // also update the new name in the children's parent name
                DuplicateBaseHelper.ReplaceParentNameInChildren(variableCopy.Children, newName);
            }

            return variableCopy;
        }
    }
}
