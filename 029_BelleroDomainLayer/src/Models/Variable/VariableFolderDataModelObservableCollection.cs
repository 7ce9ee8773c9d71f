/*
 * Keeps variables grouped by folder id, one VariableObservableCollection per folder, next to a
 * dictionary of folder objects keyed by id and a set of variable ids. Handlers attached to each
 * folder collection's CollectionChanged and CollectionClearing events keep ActualVariableCount,
 * the id set and each variable's IsAddedInCollection flag in step with the collections, then pass
 * the change on to outside subscribers. Folder 0 is the root group, created by the constructor and
 * recreated by ClearFolderVariables. Name lookups split dotted paths and walk folders downward
 * from parent id 0, some using regex patterns built by SearchHelper.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Models.Variable;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.Utilities;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.DomainLayer.Models.Variable
{
    public class VariableFolderDataModelObservableCollection : IVariableFolderDataModelObservableCollection
    {
        #region Public events

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Removing before adding means a handler that subscribes twice is stored once, so it
            // never receives the same notification twice.
            add { _CollectionChanged -= value; _CollectionChanged += value; }
            remove { _CollectionChanged -= value; }
        }

        #endregion Public events

        #region Private events

        /// <summary>
        /// Raised only at the end of VariablesListCollectionChanged, with the folder collection
        /// that changed as sender rather than this object.
        /// </summary>
        private event NotifyCollectionChangedEventHandler _CollectionChanged;

        #endregion Private events

        #region Private properties

        /// <summary>
        /// Folder id to that folder's variables; key 0 holds root-level variables and exists from
        /// construction onward.
        /// </summary>
        private Dictionary<int, VariableObservableCollection> _folderVariables { get; set; } =
            new Dictionary<int, VariableObservableCollection>();

        /// <summary>
        /// Folder id to folder object, kept apart from _folderVariables: the root key 0 has a
        /// variable collection but needs no folder entry here.
        /// </summary>
        private ConcurrentDictionary<int, VariableFolder> _variableFoldersDict { get; set; } =
            new ConcurrentDictionary<int, VariableFolder>();

        /// <summary>
        /// Ids of the variables held by the folder collections, filled and emptied by the event
        /// handlers and edited directly by ChangeId; ContainsVariableId reads only this set.
        /// </summary>
        private readonly HashSet<int> _variableIds = new HashSet<int>();

        #endregion Private properties

        #region Public properties

        /// <summary>
        /// Counts variables whose IsParent is false; changed by the handlers, by
        /// RemoveFolderVariable and through ChangeActualCount.
        /// </summary>
        public int ActualVariableCount { get; private set; }

        #endregion Public properties

        #region Public constructors

        public VariableFolderDataModelObservableCollection()
        {
            AddDefaultFolderCollection();
        }

        #endregion Public constructors

        #region Public methods

        /// <summary>
        /// A folder's collection is created the first time a variable with that FolderId arrives;
        /// the count and id set are updated by the CollectionChanged handler raised from Add, not
        /// here.
        /// </summary>
        public void AddVariable(IVariable variable)
        {
            if (!_folderVariables.TryGetValue(variable.FolderId, out var variableObservableCollection))
            {
                variableObservableCollection = new VariableObservableCollection();
                variableObservableCollection.CollectionChanged += VariablesListCollectionChanged;
                variableObservableCollection.CollectionClearing += OnVariablesListCollectionClearing;
                // The handlers are attached before this first Add, so the first variable is
                // counted like any later one.
                variableObservableCollection.Add(variable);

                _folderVariables.Add(variable.FolderId, variableObservableCollection);
            }
            else
            {
                variableObservableCollection.Add(variable);
            }
        }

        public void AddVariableFolder(IVariableFolder varFolder)
        {
            // For a duplicate id TryAdd keeps the folder already stored; the cast stores null when
            // varFolder is not a VariableFolder.
            _variableFoldersDict.TryAdd(varFolder.ID, varFolder as VariableFolder);
        }

        /// <summary>
        /// Only the named folder is searched; if it has no collection, just the id set is changed.
        /// </summary>
        public void ChangeId(int oldId, int id, int folderId)
        {
            _folderVariables.TryGetValue(folderId, out var variableObservableCollection);
            variableObservableCollection?.ChangeId(oldId, id);
            _variableIds.Remove(oldId);
            _variableIds.Add(id);
        }

        public void ChangeId(int oldId, int id)
        {
            // This overload looks for the folder whose collection holds oldId. When none holds it,
            // only the id set is updated.
            _folderVariables.Values.FirstOrDefault(x => x.ContainsId(oldId))?.ChangeId(oldId, id);
            _variableIds.Remove(oldId);
            _variableIds.Add(id);
        }

        /// <summary>
        /// Unlike ClearFolderVariables, this does not recreate the root collection, so
        /// ContainsVariableFolderId(0) is false afterwards until AddVariable adds a variable with
        /// folder id 0.
        /// </summary>
        public void Clear()
        {
            foreach (var variable in _folderVariables.SelectMany(f => f.Value))
            {
                if (variable is IVariableInternal v)
                    v.IsAddedInCollection = false;
                _variableIds.Remove(variable.Id);
            }

            ActualVariableCount = 0;
            _variableFoldersDict.Clear();
            _folderVariables.Clear();
        }

        /// <summary>
        /// Each folder goes through RemoveFolderVariable so its handlers are detached; the ToList
        /// copy is needed because that call removes entries from the dictionary being walked.
        /// </summary>
        public void ClearFolderVariables()
        {
            foreach (var variableObservableCollection in _folderVariables.ToList())
            {
                RemoveFolderVariable(variableObservableCollection.Key);
            }

            _folderVariables.Clear();
            _variableFoldersDict.Clear();
            ActualVariableCount = 0;
            AddDefaultFolderCollection();
        }

        public bool ContainsVariableId(int variableId)
        {
            return _variableIds.Contains(variableId);
        }

        public bool ContainsVariableFolderId(int folderId)
        {
            return _folderVariables.ContainsKey(folderId);
        }

        /// <summary>
        /// Returns null for a null name. A single segment is matched as a pattern against every
        /// folder. For a dotted name, each segment is matched against folders under the current
        /// parent, and the text after that segment and its dot is matched inside each such folder;
        /// e.g. "A.B.x" with root folder A gives IndexOf 0 plus length 1 plus 1, so "B.x" is
        /// searched in A, and A becomes the parent for "B".
        /// </summary>
        public IReadOnlyList<IVariable> FindElementsByName(string name)
        {
            IReadOnlyList<IVariable> variables = null;
            var variableList = new List<IVariable>();
            var parentFolderId = 0;
            var folderNames = name?.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (folderNames == null)
            {
                return null;
            }

            if (folderNames.Length == 1)
            {
                // Blocks until the per-folder searches finish.
                variables = GetVariablesFromFolder(name).Result;
            }
            else
            {
                foreach (var folderName in folderNames)
                {
                    var folders = FindFolderByNameWithSpecialChar(folderName, parentFolderId);
                    if (folders.Count == 0)
                    {
                        // A segment with no matching folder falls back to a pattern search of the
                        // whole name across every folder and restarts at the root; this can add
                        // results once per unmatched segment.
                        variableList.AddRange(GetVariablesMatchingPattern(name, 0));
                        parentFolderId = 0;
                        continue;
                    }

                    foreach (var folder in folders)
                    {
                        if (!_folderVariables.ContainsKey(folder.ID)) continue;
                        // IndexOf finds the first occurrence, so a segment text that also appears
                        // earlier in the name takes the earlier position.
                        var folderIndex = name.IndexOf(folderName, StringComparison.CurrentCulture) + folderName.Length + 1;
                        if (folderIndex < name.Length)
                        {
                            variableList.AddRange(GetVariablesMatchingPattern(name.Substring(folderIndex), folder.ID));
                        }
                        // When several folders match, the last one becomes the parent for the next
                        // segment.
                        parentFolderId = folder.ID;
                    }
                }

                variables = variableList;
            }

            return variables;
        }

        public IVariableFolder FindFolderById(int id)
        {
            return TryFindItemById(id);
        }

        /// <summary>
        /// Exact, case-sensitive match on both name and parent; with no match FirstOrDefault yields
        /// a default pair whose Value is null.
        /// </summary>
        public IVariableFolder FindFolderByName(string name, int parentFolderId)
        {
            return _variableFoldersDict.FirstOrDefault(x => x.Value.Name == name && x.Value.ParentId == parentFolderId).Value;
        }

        /// <summary>
        /// Ignores the parent, so with equal names under different parents the result depends on
        /// dictionary enumeration order.
        /// </summary>
        public IVariableFolder GetFolderByName(string name)
        {
            return _variableFoldersDict.FirstOrDefault(x => x.Value.Name == name).Value;
        }

        /// <summary>
        /// Walks the path from the root, e.g. "Root.Sub" finds Root under parent 0, then Sub under
        /// Root's id; a missing segment stops the walk and returns null, as does a null or empty
        /// name.
        /// </summary>
        public IVariableFolder FindFolderByName(string fullName)
        {
            IVariableFolder variableFolder = null;
            var parentId = 0;
            var folderNames = fullName?.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (folderNames != null)
            {
                foreach (var folderName in folderNames)
                {
                    variableFolder = FindFolderByName(folderName, parentId);
                    if (variableFolder == null)
                    {
                        break;
                    }
                    parentId = variableFolder.ID;
                }
            }

            return variableFolder;
        }


        /// <summary>
        /// Scans every folder collection and returns the first hit, so an id present in two folders
        /// resolves by dictionary order.
        /// </summary>
        public IVariable FindVariableById(int id)
        {
            if (_folderVariables == null)
            {
                return null;
            }

            foreach (var variableOC in _folderVariables?.Values)
            {
                IVariable variable = null;
                variableOC.TryFindItemById(id, out variable);
                if (variable != null)
                    return variable;
            }

            return null;
        }

        public IVariable FindVariableById(int id, int folderId)
        {
            IVariable variable = null;
            // Folder 0 skips IsFolderIdExists because the root normally has no folder entry, but
            // its collection must still exist for the indexer.
            if (folderId == 0 || IsFolderIdExists(folderId))
            {
                _folderVariables[folderId].TryFindItemById(id, out variable);
            }

            return variable;
        }

        public IVariable FindVariableByName(string name, int folderId)
        {
            IVariable variable = null;
            if (folderId == 0 || IsFolderIdExists(folderId))
            {
                _folderVariables[folderId].TryFindItemByName(name, out variable);
            }

            return variable;
        }

        /// <summary>
        /// handleCompatibility is not read; the first match from any folder is returned.
        /// </summary>
        public IVariable FindVariableByName(string name, bool handleCompatibility)
        {
            IVariable targetVar = null;
            if (_folderVariables == null)
            {
                return null;
            }

            foreach (var variable in _folderVariables?.Values)
            {
                variable.TryFindItemByName(name, out targetVar);
                if (targetVar != null)
                    return targetVar;
            }

            return null;
        }

        /// <summary>
        /// Each segment is looked up as a folder under the current parent. If found, its full
        /// dotted path from GetFolderName is cut from the name and the rest is looked up in that
        /// folder; e.g. with A (id 3) and child B (id 5), "A.B.v" first tries "B.v" in folder 3,
        /// then "v" in folder 5. If a segment is no folder, the whole name is looked up in the root
        /// collection and the walk resets to parent 0.
        /// </summary>
        public IVariable GetElementByName(string name)
        {
            IVariable variable = null;
            var parentId = 0;
            var folderNames = name?.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (folderNames != null)
            {
                foreach (var folderName in folderNames)
                {
                    var folder = FindFolderByName(folderName, parentId);
                    if (folder == null)
                    {
                        _folderVariables[0].TryFindItemByName(name, out variable);
                    }
                    else if (_folderVariables.ContainsKey(folder.ID))
                    {
                        var folderAddress = GetFolderName(folder.ID);
                        var folderIndex = name.IndexOf(folderAddress, StringComparison.CurrentCulture) + folderAddress.Length + 1;
                        if (folderIndex < name.Length)
                        {
                            _folderVariables[folder.ID].TryFindItemByName(name.Substring(folderIndex), out variable);
                        }

                        if (variable != null)
                            return variable;
                    }

                    parentId = folder != null ? folder.ID : 0;
                }
            }

            return variable;
        }

        /// <summary>
        /// Enumerates a copied list of folders only, so later changes to the dictionary don't
        /// affect an enumeration in progress.
        /// </summary>
        public IEnumerator<IVariableFolder> GetEnumerator()
        {
            var variableFolders = new List<VariableFolder>();
            variableFolders.AddRange(_variableFoldersDict.Values);
            return variableFolders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            var variableFolders = new List<VariableFolder>();
            variableFolders.AddRange(_variableFoldersDict.Values);
            return variableFolders.GetEnumerator();
        }

        /// <summary>
        /// Flattens every folder's variables, root included, into one new list.
        /// </summary>
        public IReadOnlyList<IVariable> GetVariablesFromFolder()
        {
            var variables = new List<IVariable>();
            if (_folderVariables == null)
            {
                return variables;
            }

            foreach (var variableObservableCollection in _folderVariables)
            {
                variables.AddRange(variableObservableCollection.Value);
            }

            return variables;
        }

        /// <summary>
        /// Returns a copy; an unknown folder id gives an empty list.
        /// </summary>
        public IReadOnlyList<IVariable> GetVariablesFromFolder(int folderId)
        {
            var variables = new List<IVariable>();
            if (_folderVariables.ContainsKey(folderId))
            {
                foreach (var variable in _folderVariables[folderId])
                {
                    variables.Add(variable);
                }
            }

            return variables;
        }

        /// <summary>
        /// Removing the dictionary entry raises no collection events, so the count, flags and ids
        /// are undone here; detaching the handlers stops later changes to the dropped collection
        /// from reaching this object.
        /// </summary>
        public void RemoveFolderVariable(int id)
        {
            if (_folderVariables.TryGetValue(id, out var variableObservableCollection))
            {
                foreach (var variable in variableObservableCollection)
                {
                    if (!variable.IsParent)
                        ActualVariableCount--;
                    if (variable is IVariableInternal v)
                        v.IsAddedInCollection = false;
                    _variableIds.Remove(variable.Id);
                }

                variableObservableCollection.CollectionChanged -= VariablesListCollectionChanged;
                variableObservableCollection.CollectionClearing -= OnVariablesListCollectionClearing;
                _folderVariables.Remove(id);
            }
        }

        public void RemoveVariable(IVariable variable)
        {
            // The variable's FolderId must have a collection; the Remove raises CollectionChanged,
            // whose handler updates the count and id set.
            _folderVariables[variable.FolderId].Remove(variable);
        }

        public void RemoveVariableFolder(IVariableFolder varFolder)
        {
            // Checks that the parent is known (or the folder itself when ParentId is 0 or less)
            // before removing; only the folder entry goes, not its variables or child folders.
            int parentid = varFolder.ParentId > 0 ? varFolder.ParentId : varFolder.ID;
            if (_variableFoldersDict.ContainsKey(parentid))
            {
                _variableFoldersDict.TryRemove(varFolder.ID, out var folder);
            }
        }

        /// <summary>
        /// parentFolderId is not used; the lookup is by id alone.
        /// </summary>
        public IVariableFolder TryFindItemById(int id, int parentFolderId = 0)
        {
            VariableFolder variableFolder = null;
            if (_variableFoldersDict.ContainsKey(id))
            {
                _variableFoldersDict.TryGetValue(id, out variableFolder);
            }

            return variableFolder;
        }

        /// <summary>
        /// name is a full dotted path, resolved from the root.
        /// </summary>
        public void TryFindItemByName(string name, out IVariableFolder element)
        {
            element = FindFolderByName(name);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// The root collection gets the same handlers as folders created in AddVariable.
        /// </summary>
        private void AddDefaultFolderCollection()
        {
            VariableObservableCollection variableObservableCollection = new VariableObservableCollection();
            variableObservableCollection.CollectionChanged += VariablesListCollectionChanged;
            variableObservableCollection.CollectionClearing += OnVariablesListCollectionClearing;
            _folderVariables.Add(0, variableObservableCollection);
        }

        private IList<IVariableFolder> FindFolderByNameWithSpecialChar(string name, int parentFolderId)
        {
            var regex = SearchHelper.GetRegexPattern(name);
            // Only direct children of parentFolderId are considered, and the folder name must
            // match the pattern SearchHelper builds from name.
            return _variableFoldersDict?.Where(x => Regex.IsMatch(x.Value.Name, regex) && x.Value.ParentId == parentFolderId).Select(x => x.Value as IVariableFolder).ToList() ?? new List<IVariableFolder>();
        }

        /// <summary>
        /// Builds the dotted path by climbing ParentId until 0, e.g. folder B whose parent A sits
        /// at the root gives "A.B"; an unknown id gives an empty string.
        /// </summary>
        private string GetFolderName(int folderId)
        {
            var targetFolder = FindFolderById(folderId);
            if (targetFolder == null)
            {
                return string.Empty;
            }

            var folderName = targetFolder.Name;
            while (targetFolder.ParentId != 0)
            {
                targetFolder = this.FindFolderById(targetFolder.ParentId);
                folderName = targetFolder.Name + '.' + folderName;
            }

            return folderName;
        }

        /// <summary>
        /// Reads the items from the sender itself, so it relies on the collection still holding
        /// them when CollectionClearing is raised.
        /// </summary>
        private void OnVariablesListCollectionClearing(object sender, EventArgs e)
        {
            if (sender is IEnumerable<IVariable> items)
            {
                foreach (var item in items)
                {
                    if (!item.IsParent)
                        ActualVariableCount--;
                    if (item is IVariableInternal v)
                        v.IsAddedInCollection = false;
                    _variableIds.Remove(item.Id);
                }
            }
        }

        /// <summary>
        /// Callable only through the interface; change is a signed delta added to the count.
        /// </summary>
        void IVariableFolderDataModelObservableCollection.ChangeActualCount(int change)
        {
            ActualVariableCount += change;
        }

        private IEnumerable<IVariable> GetMatchedVariablesFromFolder(string pattern, IEnumerable<IVariable> variables)
        {
            return variables.Where(x => Regex.IsMatch(x.FullName, pattern)).ToList();
        }

        /// <summary>
        /// Each folder collection is searched in a Task.Run; results go into a ConcurrentBag
        /// because those tasks add at the same time, so result order does not follow folder order.
        /// </summary>
        private async Task<IReadOnlyList<IVariable>> GetVariablesFromFolder(string name)
        {
            var variables = new ConcurrentBag<IVariable>();
            var pattern = SearchHelper.GetRegexPattern(name);
            if (_folderVariables == null)
            {
                return variables.ToList();
            }

            await _folderVariables.ForEachAsync(async i => await Task.Run(
                () => GetMatchedVariablesFromFolder(pattern, i.Value).ForEach(x => variables.Add(x))));
            return variables.ToList();
        }

        /// <summary>
        /// A nonzero index searches only that folder and leaves out variables with Id -1; index 0
        /// searches all folders, root included.
        /// </summary>
        private IReadOnlyList<IVariable> GetVariablesMatchingPattern(string name, int index)
        {
            var regex = SearchHelper.GetRegexPattern(name);
            return index != 0 ? _folderVariables[index].Where(x => Regex.IsMatch(x.FullName, regex) && x.Id != -1).ToList() : GetVariablesFromFolder(name).Result;
        }

        /// <summary>
        /// True only when both maps hold the id, so a folder with no variables yet counts as
        /// absent.
        /// </summary>
        private bool IsFolderIdExists(int folderId)
        {
            return _variableFoldersDict.ContainsKey(folderId) && _folderVariables.ContainsKey(folderId);
        }

        /// <summary>
        /// Only items of the concrete type Variable are counted and tracked; new items are handled
        /// before old ones, then the event is passed on with the original sender.
        /// </summary>
        private void VariablesListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.OfType<Variable>())
                {
                    if (!item.IsParent)
                        ActualVariableCount++;
                    if (item is IVariableInternal v)
                        v.IsAddedInCollection = true;
                    _variableIds.Add(item.Id);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.OfType<Variable>())
                {
                    if (!item.IsParent)
                        ActualVariableCount--;
                    if (item is IVariableInternal v)
                        v.IsAddedInCollection = false;
                    _variableIds.Remove(item.Id);
                }
            }

            _CollectionChanged?.Invoke(sender, e);
        }

        #endregion Private methods
    }
}
