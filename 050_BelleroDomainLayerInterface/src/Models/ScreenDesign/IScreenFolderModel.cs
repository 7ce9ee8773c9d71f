namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    using Bellero.SharedInterfaces.Interfaces;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>Interface for Screen folder model.</summary>
    public interface IScreenFolderModel : ITreeModel, IDescription, INavigationFolder
    {
        /// <summary>Gets the children.</summary>
        /// <value>The children.</value>
        ObservableCollection<ITreeModel> Children { get; }

        /// <summary>
        /// Identifier of the screen this folder opens first. Change it through
        /// HandleInitialScreenId so the old and new values are both handled.
        /// </summary>
        int InitialScreenId { get; set; }

        /// <summary>Gets the master screen.</summary>
        /// <value>The master screen.</value>
        IMasterScreen MasterScreen { get; }

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>Gets the theme.</summary>
        /// <value>The theme.</value>
        string Theme { get; set; }

        /// <summary>Gets the dictionary.</summary>
        /// <returns>IDictionary of String and Object.</returns>
        IDictionary<string, object> GetDictionary();

        /// <summary>Gets the properties from dictionary.</summary>
        /// <param name="data">Type of IDictionary.</param>
        /// <returns>Property list</returns>
        IList<IProperty> GetPropertiesFromDictionary(IDictionary<string, object> data);

        /// <summary>Gets the save dictionary.</summary>
        /// <returns>IDictionary</returns>
        IDictionary<string, object> GetSaveDictionary();

        /// <summary>
        /// Takes both the previous and the new screen id, so an implementation can react to the
        /// change rather than only store the new value.
        /// </summary>
        void HandleInitialScreenId(int oldScreenId, int newScreenId);

        /// <summary>Sets the dictionary.</summary>
        /// <param name="data">Type of IDictionary.</param>
        /// <param name="version">The version.</param>
        /// <returns>True, if value is set</returns>
        bool SetDictionary(IDictionary<string, object> data, out string version);

        /// <summary>Sets the properties from dictionary.</summary>
        /// <param name="data">Type of IDictionary.</param>
        void SetPropertiesFromDictionary(IDictionary<string, object> data);
    }
}
