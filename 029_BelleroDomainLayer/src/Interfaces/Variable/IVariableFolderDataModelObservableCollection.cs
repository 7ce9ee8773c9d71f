/*
 * Observable, enumerable set of variable folders that also indexes the variables inside them.
 * Lookups go by id or by name, either across all folders or within one folder. The collection also
 * keeps a running variable count.
 */
namespace Bellero.DomainLayer.Interfaces.Variable
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Bellero.DomainLayer.Interface.Models.Variable;

    internal interface IVariableFolderDataModelObservableCollection : IEnumerable<IVariableFolder>, INotifyCollectionChanged
    {
        /// <summary>
        ///  Gets the actual count of all variables.
        /// </summary>
        int ActualVariableCount { get; }

        void AddVariable(IVariable variable);

        void AddVariableFolder(IVariableFolder varFolder);

        void ChangeId(int oldId, int id, int folderId);

        void Clear();

        void ClearFolderVariables();

        bool ContainsVariableId(int variableId);

        bool ContainsVariableFolderId(int folderId);

        IVariableFolder FindFolderById(int id);

        /// <summary>
        /// This overload takes a full name, while the overload below it takes a plain name plus the
        /// parent folder id.
        /// </summary>
        IVariableFolder FindFolderByName(string fullName);

        IVariableFolder GetFolderByName(string name);

        IVariableFolder FindFolderByName(string name, int parentFolderId);

        IVariable FindVariableById(int id, int folderId);

        IVariable FindVariableById(int id);

        IVariable FindVariableByName(string name, bool handleCompatibility);

        IVariable FindVariableByName(string name, int folderId);

        IVariable GetElementByName(string name);

        IReadOnlyList<IVariable> GetVariablesFromFolder();

        IReadOnlyList<IVariable> GetVariablesFromFolder(int folderId);

        void RemoveFolderVariable(int id);

        void RemoveVariable(IVariable variable);

        void RemoveVariableFolder(IVariableFolder varFolder);

        IReadOnlyList<IVariable> FindElementsByName(string name);

        /// <summary>
        /// parentFolderId defaults to 0 when not given.
        /// </summary>
        IVariableFolder TryFindItemById(int id, int parentFolderId = 0);

        /// <summary>
        /// Reports the result only through the out parameter; there is no success flag.
        /// </summary>
        void TryFindItemByName(string name, out IVariableFolder element);

        /// <summary>
        /// Adjusts the actual variable count by a signed delta, the same operation
        /// IVariableServiceInternal exposes.
        /// </summary>
        void  ChangeActualCount(int change);
    }
}
