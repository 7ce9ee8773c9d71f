using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Models.UserDefinedType;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Variable
{
    /// <summary>
    /// Holds variable types in a hierarchy of folders
    /// </summary>
    internal class VariableTypeDataModelObservableCollection : IVariableTypeDataModelObservableCollection
    {
        private readonly object _syncLock = new object();
        /// <summary>
        /// A variableTypeFolder lookup used to get FolderName by its Id
        /// </summary>
        private VariableTypeFolderObservableCollection _variableTypeFolders = new VariableTypeFolderObservableCollection();
        /// <summary>
        /// Maintain a dictionary of collections of variableTypes indexed by the variableTypeFolderId.  The default folder contains variableTypes that
        /// are defined at the root level of the data model and is found in _variableTypes[0].
        /// All of the variableTypes are held in collections that are created in response to new folder creation (via call to AddVariableTypeFolder) or
        /// in response to in the imported file.
        /// </summary>
        private ConcurrentDictionary<int, VariableTypeObservableCollection> _variableTypes = new ConcurrentDictionary<int, VariableTypeObservableCollection>();

        /// <summary>
        /// Constructor - need to add the default folder for variable types that are defined at the root level of the variable type data model.
        /// </summary>
        public VariableTypeDataModelObservableCollection()
        {
             // The folder-0 collection must exist before any root-level type is added, because
             // AddVariableType indexes it directly without GetOrAdd.
             AddDefaultFolderCollection();
        }

        /// <summary>
        /// Clears the collection to empty
        /// </summary>
        public void Clear()
        {
            // The lock makes the clear and the re-creation of folder 0 one step, so another locked
            // caller never sees the dictionary without its root collection.
            lock (_syncLock)
            {
                foreach (var variableTypeCollection in _variableTypes.Values)
                {
                    // Each collection is cleared before the dictionary drops it, so anything still
                    // holding a collection reference also sees it emptied.
                    variableTypeCollection.Clear();
                }
                _variableTypes.Clear();
                _variableTypeFolders.Clear();
                // Folder 0 is re-added after clearing, so the collection is never left without its
                // root entry.
                AddDefaultFolderCollection();
            }
        }

        /// <summary>
        /// Adds an empty ConcurrentList of IVariableTypes for the Folder with Id = 0.  IVariableTypes that are defined in this
        /// folder are defined at the <DataModel> root of a definitions file.
        /// </summary>
        private void AddDefaultFolderCollection()
        {
            // TryAdd leaves an existing folder-0 collection in place, so calling this twice never
            // replaces it.
            _variableTypes.TryAdd(0, new VariableTypeObservableCollection());
        }

        /// <summary>
        /// Add an IVariableType to the list for the folder it should be a member of.  IVariableTypes that are defined at the root level
        /// of the definitions file have a FolderId of 0
        /// </summary>
        /// <param name="variableType">IVariableType to be added</param>
        public void AddVariableType(IVariableType variableType)
        {
            lock (_syncLock)
            {
                if (variableType != null)
                {
                    int variableTypeFolderId = variableType.FolderId;

                    // Root-level types go straight into the folder-0 collection, which the
                    // constructor and Clear always create.
                    if (variableTypeFolderId == 0)
                    {
                        _variableTypes[variableTypeFolderId].Add(variableType);
                        return;
                    }
                    // A negative FolderId matches neither branch, so such a type is dropped
                    // without an error.
                    if (variableTypeFolderId > 0)
                    {
                        IVarTypeFolder owningFolder = null;
                        // A type whose folder has not been added yet is dropped, so folders must
                        // be added before the types that live in them.
                        if (TryFindVariableTypeFolderById(variableTypeFolderId, out owningFolder)
                            && owningFolder != null)
                        {
                            // The collection for a folder is created on first use, so a folder
                            // holds no entry in _variableTypes until a type is added to it.
                            _variableTypes.GetOrAdd(variableTypeFolderId,
                                        (id) =>
                                        {
                                            return new VariableTypeObservableCollection();
                                        }).Add(variableType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see if the full name of a variableType is contained in the collection.
        /// </summary>
        /// <param name="variableTypeName">variableTypeName of the entry being searched for</param>
        /// <returns>true if found else false</returns>
        public bool ContainsName(string variableTypeName)
        {
            return FindVariableTypeByName(variableTypeName) != null;
        }

        /// <summary>
        /// Finds a particular variableType entry by its full name.  If the the name contains FolderNames they will
        /// be matched as well.  The matching algorithm is:  FolderName.VariableTypeName.  If VariableTypeName is a name starting with a
        /// element of a composite variable the immediate parent of the elementType is returned.
        /// So a composite variableType of:
        /// Timer
        ///     EN Boolean hmiCreate
        ///     TT Boolean hmiUpdate
        ///     Q Duration
        ///     PT Duration hmiUpdate
        ///     ET Duration
        ///
        /// would cause:
        ///     FindVariableTypeByName(Timer.FR) to return the Timer composite variableType
        /// </summary>
        /// <param name="variableTypeName">variableTypeName of the entry being searched for</param>
        /// <returns>IVariableType if present else null</returns>
        public IVariableType FindVariableTypeByName(string variableTypeName)
        {
            IVariableType variableType = null;

            if (string.IsNullOrEmpty(variableTypeName))
            {
                return null;
            }
            // Empty segments are removed, so "A..B" and ".A.B" both split to ["A", "B"].
            string[] splitNames = variableTypeName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            int lastEntry = splitNames.Length;

            // A name with no dot is looked up only among the root-level types.
            if (lastEntry == 1)
            {
                // Var is defined in the root level of the variable definitions file
                _variableTypes[0].TryFindItemByName(splitNames[0], out variableType);
            }
            else
            {
                IVarTypeFolder variableTypeFolder = null;
                for (int i = 0; i < lastEntry; i++)
                {
                    // The segments are walked left to right until the first one that is not a
                    // known folder name; folder names are matched on their own, not as a path.
                    if (!(_variableTypeFolders.TryFindItemByName(splitNames[i], out variableTypeFolder) && variableTypeFolder != null))
                    {
                        if (variableTypeFolder != null)
                        {
                            break;
                        }
                        // When the non-folder segment is not the first one, the segment before it
                        // is taken as the owning folder.
                        if (i != 0)
                        {
                            _variableTypeFolders.TryFindItemByName(splitNames[i - 1], out variableTypeFolder);
                        }
                        if (variableTypeFolder == null)
                        {
                            // When the first segment is not a folder, the whole dotted name is
                            // searched among the root types, so "Timer.EN" resolves through the
                            // Timer composite.
                            variableType = FindVariableTypeInFolder(0, variableTypeName);
                        }
                        else
                        {
                            // The folder name and its dot are cut from the front of the full name;
                            // for "Tanks.Timer.EN" with folder "Tanks" the search runs on
                            // "Timer.EN" in that folder. This holds only for a single folder
                            // prefix.
                            variableType = FindVariableTypeInFolder(variableTypeFolder.ID, variableTypeName.Substring(variableTypeFolder.Name.Length + 1));
                        }
                        // Only the first non-folder segment is handled; a name made only of folder
                        // names ends the loop and returns null.
                        break;
                    }
                }
            }

            return variableType;
        }

        /// <summary>
        /// Find an IVariableType by the name of the variableType and the FolderId the IVariableType is defined within.
        /// The match is for an exact match.
        /// </summary>
        /// <param name="folderId">folderId that the IVariableType belongs to</param>
        /// <param name="variableTypeName">variableTypeName is the name of the entry being searched for</param>
        /// <returns>IVariableType if IVariableType exists else null</returns>
        public IVariableType FindVariableTypeInFolder(int folderId, string variableTypeName)
        {
            IVariableType variableType = null;
            // Need to handle ForEach problem with elements of a Composite,  because we can bind at the element level of
            // a composite the same algorithm as used above will be followed and for an element which is a Complex composite we will
            //   need to pass off the last element of the composite as a variableType
            string[] splitNames = variableTypeName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            int lastEntry = splitNames.Length;
            for (int i = 0; i < lastEntry; i++)
            {
                // The folder check runs on every pass, so an unknown folderId returns null rather
                // than throwing.
                if (_variableTypes.ContainsKey(folderId))
                {
                    // Each pass overwrites the result, so the value left after the loop is the one
                    // for the last segment.
                    _variableTypes[folderId].TryFindItemByName(splitNames[i], out variableType);
                }

                // When a segment is not a type of its own, it is looked up as a child of the type
                // named by the segment before it; for "Timer.PT" this returns the PT element of
                // Timer.
                if (variableType == null && i != 0 && _variableTypes.ContainsKey(folderId))
                {
                    _variableTypes[folderId].TryFindItemByName(splitNames[i - 1], out variableType);
                    if (variableType != null)
                    {
                        variableType = variableType.Children.FirstOrDefault(x => x.Name == splitNames[i]);
                    }
                }
            }

            return variableType;
        }

        /// <summary>
        /// Returns IEnumerable over the IVariableType that are currently in the collection.
        /// </summary>
        /// <returns>IEnumerable over the IVariableTypes in the collection</returns>
        public IEnumerator<IVariableType> GetEnumerator()
        {
            lock (_syncLock)
            {
                // A snapshot is copied under the lock, so later adds or removes do not affect an
                // enumeration already in progress.
                List<IVariableType> myList = new List<IVariableType>();
                foreach (var varTypeCollection in _variableTypes.Values)
                {
                    myList.AddRange(varTypeCollection);
                }

                return myList.GetEnumerator();
            }
        }

        /// <summary>
        /// Returns IEnumerable over the IVariableType that are currently in the collection.
        /// </summary>
        /// <returns>IEnumerable over the IVariableTypes in the collection (casted as a whole) not live</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the next available folder id.
        /// </summary>
        /// <returns>next availabe folder id</returns>
        public int GetNextAvailableVariableFolderId()
        {
            return _variableTypeFolders.GetNextAvailableId();
        }

        /// <summary>
        /// Gets the next available variableType id.
        /// </summary>
        /// <returns>next availabe variableType id</returns>
        public int GetNextAvailableVariableTypeId()
        {
            return GetNextAvailableId();
        }

        /// <summary>
        /// Returns all IVariableTypes that have the folderId.
        /// </summary>
        /// <param name="folderId">folderId of the IVariableTypes to be returned</param>
        /// <returns>IEnumerable over all IVariableTypes that have the folderId</returns>
        public IEnumerable<IVariableType> GetVariableTypesOfFolder(int folderId)
        {
            // The live collection is returned, not a copy, and no lock is taken here.
            return _variableTypes.ContainsKey(folderId) ? _variableTypes[folderId] : Enumerable.Empty<IVariableType>();
        }

        /// <summary>
        /// Removes IVariableType from the collection.
        /// </summary>
        /// <param name="variableType">IVariableType to remove</param>
        public void RemoveVariableType(IVariableType variableType)
        {
            lock (_syncLock)
            {
                if (variableType == null)
                {
                    return;
                }
                // The type is removed only from the folder given by its current FolderId, so
                // change FolderId only after removing the type.
                if (_variableTypes.ContainsKey(variableType.FolderId))
                {
                    _variableTypes[variableType.FolderId].Remove(variableType);
                }
            }
        }

        public void RemoveVariableTypeInFolder(int folderId, IVariableType variableType)
        {
            if (_variableTypes.ContainsKey(folderId))
            {
                _variableTypes[folderId].Remove(variableType);
            }
        }

        /// <summary>
        /// Finds the IVariableType by its Id.
        /// </summary>
        /// <param name="id">id of the IVariableType to find</param>
        /// <param name="variableType">[out] IVariableType if its present else null</param>
        /// <returns>true if found else false</returns>
        public bool TryFindVariableTypeById(int id, out IVariableType variableType)
        {
            bool result = false;
            variableType = null;

            foreach (VariableTypeObservableCollection collection in _variableTypes.Values)
            {
                // The first folder holding the id wins; ids are expected to be unique across all
                // folders.
                result = collection.TryFindItemById(id, out variableType) && variableType != null ;
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds a IVariableType by the name of the IVariableType.
        /// </summary>
        /// <param name="variableTypeName">variableTypeName of the variableType to find</param>
        /// <param name="variableType">[out] IVariableType if its present else null</param>
        /// <returns>true if found else false</returns>
        public bool TryFindVariableTypeByName(string variableTypeName, out IVariableType variableType)
        {
            variableType = FindVariableTypeByName(variableTypeName);

            return variableType != null;
        }

        /// <summary>
        /// Adds an IVariableTypeFolder.
        /// </summary>
        /// <param name="varTypeFolder">IVariableTypeFolder to add</param>
        public void AddVariableTypeFolder(IVarTypeFolder varTypeFolder)
        {
            lock (_syncLock)
            {
                _variableTypeFolders.Add(varTypeFolder);
            }
        }

        /// <summary>
        /// Returns IEnumerable over the IVariableTypeFolders that are children of the parentFolderId folder.
        /// </summary>
        /// <param name="parentFolderId">parentFolderId whose children are to be returned</param>
        /// <returns>IEnumerable over all IVariableTypeFolders that are children of the parentFolderId</returns>
        public IEnumerable<IVarTypeFolder> GetAllChildFolders(int parentFolderId)
        {
            // Folders are found by scanning every folder's ParentId; there is no index from parent
            // to children.
            foreach (IVarTypeFolder entry in _variableTypeFolders)
            {
                if (entry.ParentId == parentFolderId)
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// Returns IEnumerable over all IVariableTypeFolders whose parent id is parentId.
        /// </summary>
        /// <param name="parentId">parentId of the the children to be returned</param>
        /// <returns>IEnumerable over all IVariableTypeFolders that are children of the parentId</returns>
        public IEnumerable<IVarTypeFolder> GetChildVarTypeFolders(int parentId)
        {
            foreach (IVarTypeFolder entry in _variableTypeFolders)
            {
                if (entry.ParentId == parentId)
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// Returns IEnumerator over all the IVariableTypeFolder currently in the collection.
        /// </summary>
        /// <returns>IEnumurator over all IVariableTypeFolders</returns>
        public IEnumerable<IVarTypeFolder> GetVariableTypeFolders()
        {
            return _variableTypeFolders;
        }

        /// <summary>
        /// Removes the IVariableTypeFolder.
        /// </summary>
        /// <param name="varTypeFolder">IVariableTypeFolder to remove</param>
        public void RemoveVariableTypeFolder(IVarTypeFolder varTypeFolder)
        {
            lock (_syncLock)
            {
                var folderId = varTypeFolder.ID;
                if (_variableTypes.ContainsKey(folderId))
                {
                    // The folder's types are cleared and its collection dropped, but child folders
                    // and their types are left as they are.
                    _variableTypes[folderId].Clear();
                    VariableTypeObservableCollection removedVarTypeCollection;
                    _variableTypes.TryRemove(folderId, out removedVarTypeCollection);
                }
                _variableTypeFolders.Remove(varTypeFolder);
            }
        }

        /// <summary>
        /// Finds the variableTypeFolder with the Id that matches the id.
        /// </summary>
        /// <param name="id">id of the IVariableTypeFolder to find</param>
        /// <param name="varTypeFolder">[out] folder if it exists else null</param>
        /// <returns>true if found else false</returns>
        public bool TryFindVariableTypeFolderById(int id, out IVarTypeFolder varTypeFolder)
        {
            return _variableTypeFolders.TryFindItemById(id, out varTypeFolder);
        }

        /// <summary>
        /// Finds the IVariableTypeFolder with the name that matches the varTypeFolderName.
        /// </summary>
        /// <param name="varTypeFolderName">name of the IVariableTypeFolder to find</param>
        /// <param name="varTypeFolder">[out] IVariableTypeFolder if present else null</param>
        /// <returns>true if found else false</returns>
        public bool TryFindVariableTypeFolderByName(string varTypeFolderName, out IVarTypeFolder varTypeFolder)
        {
            return _variableTypeFolders.TryFindItemByName(varTypeFolderName, out varTypeFolder);
        }

        /// <summary>
        /// Private
        /// Gets the next available id in the list that is passed in.
        /// Should be used only by variableTypes and variableTypeFolders
        /// </summary>
        /// <param name="list">list to get the next available id in</param>
        /// <returns>next available id in the list</returns>
        private static int GetNextAvailableIdFromList(HashSet<int> list)
        {
            int AvailableVariableTypeId = 1;

            if (list.Count == 0)
            {
                return AvailableVariableTypeId;
            }
            AvailableVariableTypeId++;
            int count = list.Count;
            // HashSet iteration order is not guaranteed, so Last() is only a hint; the Contains
            // loop below still makes the result unused.
            int lastVarTypeId = list.Last();
            // When the count equals the last id, the ids are taken to be packed 1..n, and the
            // search starts at n+1; for {1,2,3} the result is 4.
            if (count == lastVarTypeId)
            {
                AvailableVariableTypeId = lastVarTypeId + 1;
            }
            // Otherwise the search starts at 2 and fills the first gap; for {1,3} the result is 2.
            // The search stops at Int32.MaxValue.
            while(AvailableVariableTypeId < Int32.MaxValue && list.Contains(AvailableVariableTypeId))
            {
               AvailableVariableTypeId++;
            }

            return AvailableVariableTypeId;
        }

        /// <summary>
        /// Private
        /// Get the next available id in a list of ids.
        /// Use for ids for variableTypes and variableTypeFolders.
        /// </summary>
        /// <returns>next availabe id</returns>
        private int GetNextAvailableId()
        {
            // Ids are gathered from every folder, so a new type id is unique across the whole data
            // model.
            HashSet<int> idList = new HashSet<int>();
            foreach (var varTypeCollection in _variableTypes.Values)
            {
                foreach (IVariableType varType in varTypeCollection)
                {
                    idList.Add(varType.Id);
                }
            }
            return GetNextAvailableIdFromList(idList);
        }
    }
}
