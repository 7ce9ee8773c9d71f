using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interfaces.Variable;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
    internal interface IVariableDbConnector : IDataService<IVariable>
    {
        /// <summary>
        /// Folder tree of the variable database; AddElement with a folder and RemoveFolder change
        /// it.
        /// </summary>
        IVariableFolderDataModelObservableCollection Folders { get; }

        /// <summary>
        /// Only access variables from current opened folder, not from all the folders.
        /// </summary>
        void AddElement(IVariable variable);

        ///<summary>
        ///Only access folders.
        ///</summary>
        void AddElement(IVariableFolder element, int parentFolderId = 0);

        /// <summary>
        /// Clears only the variables of the folder that is currently open.
        /// </summary>
        void ClearFolderVariables();
        void Dispose();
        /// <summary>
        /// Returns every variable matching the name, and may hold more than one, unlike
        /// GetElementByName, which returns a single variable.
        /// </summary>
        IReadOnlyList<IVariable> FindElementsByName(string name);
        IVariable GetElementByName(string name);

        ///<summary>
        /// Only handles iVariableFolder with ParentFolderId = 0, since the other folders aren't opened.
        ///</summary>
        IEnumerable<IVariableFolder> LoadFolderData(string path);

        //Read temporary variables from the opened folders symbols.
        //ALL TEMPORARY VARIABLES WILL BE READ FROM THE DATABASE. 
        IEnumerable<IVariable> LoadSymbol(IEnumerable<IVariableFolder> folders);

        ///<summary>
        ///Only read the opened folder from symbols.
        ///</summary>
        IEnumerable<IVariableFolder> LoadSymbolFolderData(string path, int folderId);

        ///<summary>
        ///Used for verifying a project
        ///</summary>
        void RemoveBtSpecificTable(string path, string projectPath);

        /// <summary>
        /// Only removes variables from current opened folder, not from all the folders.
        /// </summary>

        void RemoveElement(IVariable element);

        void RemoveFolder(IVariableFolder folder);
        /// <summary>
        /// Compacts the database file; it is a separate step from the save calls.
        /// </summary>
        void RunVacuum();

        /// <summary>
        /// Writes the given folder list to the database.
        /// </summary>
        void SaveFolder(IEnumerable<IVariableFolder> elements); //IVariableFolder list

        ///<summary>
        ///For saving symbol (exclude AG link files)
        ///</summary>
        void SaveSymbolFolderData(IEnumerable<IVariable> elements, string name);

        /// <summary>
        /// Sets the source property of one variable to the given text value.
        /// </summary>
        void UpdateSourceProperty(IVariable variable, string sourceValue);
        /// <summary>
        /// Writes one symbol link file per equipment, keyed by equipment and holding the target
        /// file path.
        /// </summary>
        void SaveSymbolAgLinkFile(Dictionary<Models.Device.IEquipment, string> symbolEquipmentFilePathList);
    }
}
