using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;
using JaldeMex.SymbolSharing;

namespace Bellero.DomainLayer.Interface.Services.SymbolLink
{
    /// <summary>
    /// Interface - Defines members to work with symbol file.
    /// </summary>
    public interface ISymbolLinkService : IServiceBase, IEventHandler, System.IDisposable
    {
        /// <summary>
        /// Add Link between symbol file and equipment
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <param name="equipmentName">Name of the equipment</param>
        /// <param name="fileInfo">file format</param>
        /// <param name="password">password</param>
        /// <returns>true if success</returns>
        bool AddLink(string fileName, string equipmentName, ISymbolFileInformation fileInfo, string password = null);

        /// <summary>
        /// Gets supported formats of symbol file
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <returns>supported formats</returns>
        IEnumerable<ISymbolFileInformation> GetSupportedSymbolFormat(IEquipment equipment);

        /// <summary>
        /// Returns true if symbol file is encrypted
        /// </summary>
        /// <param name="fileName">file path</param>
        /// <param name="fileInformation">fileformat</param>
        /// <returns>whether the file is encrypted or not</returns>
        bool IsSymbolFileEncrypted(string fileName, ISymbolFileInformation fileInformation);
        
        /// <summary>
        /// Removes Link between symbol file and equipment
        /// </summary>
        /// <param name="equipmentId">Id of the equipment</param>
        /// <returns>true if success</returns>
        bool RemoveLink(IEnumerable<int> equipmentId);

        /// <summary>
        /// Validate the format of symbol file and return the one that matches
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <param name="fileInfo">file format</param>
        /// <returns>true if valid</returns>
        bool ValidateSymbolFormat(IEquipment equipment, ISymbolFileInformation fileInfo);

        /// <summary>
        /// gets list of containers in the symbol file
        /// </summary>
        /// <param name="linkFactory">sharedfile instance</param>
        /// <returns>list of containers</returns>
        List<string> GetSymbolContainerList(LinkFactory linkFactory);

        /// <summary>
        /// generates the variables for the symbol sharing equipments
        /// </summary>
        /// <param name="outputPath">output path</param>
        void Generate(string outputPath);

        /// <summary>
        /// sets the selected container in the containerList linked to the equipment
        /// in symbolequipmentfilepathlist
        /// </summary>
        /// <param name="selectedContainer">container</param>
        void SelectSymbolContainer(string selectedContainer);

        /// <summary>
        /// Map of equipment and the shared file path.
        /// </summary>
        Dictionary<IEquipment, string> SymbolEquipmentFilePathList { get; set; }

        /// <summary>
        /// Remove equipment details from dictionary
        /// </summary>
        /// <param name="folderName">name of the folder to be removed</param>
        void RemoveFolderFromList(string folderName);
    }
}
