namespace Bellero.DomainLayer.Interfaces.Variable
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

    /// <summary>
    /// Holds both variable types and their folders; the two have separate id sequences.
    /// </summary>
    internal interface IVariableTypeDataModelObservableCollection : IEnumerable<IVariableType>
    {
        void AddVariableType(IVariableType variableType);

        void RemoveVariableType(IVariableType variableType);

        /// <summary>
        /// Finds the variable type object with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the variable type.
        /// </param>
        /// <param name="variableType">
        /// The variable type with the Specified name.
        /// </param>
        /// <returns>
        /// True if one object is found, False otherwise.
        /// </returns>
        bool TryFindVariableTypeByName(string name, out IVariableType variableType);

        /// <summary>
        /// Determines whether a variable type object with the specified name is inside.
        /// </summary>
        /// <param name="name">
        /// The name of the variable type.
        /// </param>
        /// <returns>
        /// True if object is found, False otherwise.
        /// </returns>
        bool ContainsName(string name);

        /// <summary>
        /// Finds the variable type object with the specified Id.
        /// </summary>
        /// <param name="id">
        /// The Id of the variable type.
        /// </param>
        /// <param name="variableType">
        /// The variable type with the Specified Id.
        /// </param>
        /// <returns>
        /// True if one object is found,.False otherwise.
        /// </returns>
        bool TryFindVariableTypeById(int id, out IVariableType variableType);

        IVariableType FindVariableTypeByName(string variableType);

        /// <summary>
        /// Ids from here are for types only; folder ids come from GetNextAvailableVariableFolderId.
        /// </summary>
        int GetNextAvailableVariableTypeId();

        /// <summary>
        /// Searches only the given folder, so a type with the same name elsewhere is not found.
        /// </summary>
        IVariableType FindVariableTypeInFolder(int folderId, string variableTypeName);

        IEnumerable<IVariableType> GetVariableTypesOfFolder(int folderId);

        void AddVariableTypeFolder(IVarTypeFolder varTypeFolder);

        void RemoveVariableTypeFolder(IVarTypeFolder varTypeFolder);

        bool TryFindVariableTypeFolderById(int id, out IVarTypeFolder varTypeFolder);

        bool TryFindVariableTypeFolderByName(string name, out IVarTypeFolder varTypeFolder);

        IEnumerable<IVarTypeFolder> GetVariableTypeFolders();

        /// <summary>
        /// Returns only the direct children of the parent folder.
        /// </summary>
        IEnumerable<IVarTypeFolder> GetChildVarTypeFolders(int parentId);

        int GetNextAvailableVariableFolderId();

        /// <summary>
        /// Clears types and folders together.
        /// </summary>
        void Clear();

        /// <summary>
        /// Unlike GetChildVarTypeFolders, this also includes deeper descendant folders.
        /// </summary>
        IEnumerable<IVarTypeFolder> GetAllChildFolders(int parentFolderId);
    }
}
