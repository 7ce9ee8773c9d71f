/*
 * A screen model that extends IPropertyObject with an id and an original id, saved serialized
 * data, the names of existing objects, cloning, lookup of loaded screens, master screen updates
 * and refreshing of binding info.
 */
using System;
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Defines the base HMI screen representation
    /// </summary>
    public interface IScreen : IPropertyObject, IDictionarySerializer, IDescription, IDisposable
    {
        List<string> ExistingObjectNames { get; }

        int Id { get; set; }

        bool IsSaveTarget { get; }

        int OriginalId { get; set; }

        string OriginalSerializeData { get; set; }

        bool Selectable { get; }

        bool UserCancelSave { get; set; }

        IScreen CloneScreen();

        /// <summary>
        /// The id is passed as an object, not an int.
        /// </summary>
        IScreen GetLoadedScreen(object idObj);

        void ReplaceFreeBlockStatements(string findingString, string replacedString);

        void UpdateMasterScreen();

        void UpdateMasterScreenProperties(string propertyName, object data);

        /// <summary>
        /// newBindingCallback is optional and defaults to null, so callers may leave it out.
        /// </summary>
        void UpdatePropertyBindingInfo(IPropertyObject propertyObject, Func<IProperty, object> newBindingCallback = null);

        void ValidateIconPathProperty(string type);
    }
}
