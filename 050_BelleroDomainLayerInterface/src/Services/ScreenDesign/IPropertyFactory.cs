using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
	/// <summary>
	/// interface - Defines members for property factory.
	/// </summary>
	public interface IPropertyFactory
	{
        /// <summary>
        /// Creates property
        /// </summary>
        /// <param name="data">key value pairs</param>
        /// <returns>new property instance</returns>
        IProperty CreateProperty(IDictionary<string, object> data);
        /// <summary>
        /// Returns, for each entry of the given script table selected by the script key, the
        /// metadata the property inspector uses to group and show the property. The result is keyed
        /// by string, so each key appears once; a script that names the same entry twice yields one
        /// metadata item for it. The script key picks the part of the table to read, matching the
        /// Key that IScriptAccessInfo exposes for a screen, so callers should pass the key of the
        /// same script whose table they give. The returned metadata describes how properties are
        /// shown, not their values; values come from GetProperties and GetPropertiesFromData.
        /// </summary>
        IDictionary<string, PropertyInspectorMetadata> GetCategorizationInformation(IScriptTable scriptInfo, string scriptKey);

        /// <summary>
        /// Creates property collection - information derived from key/value pairs
        /// </summary>
        /// <returns>property collection</returns>
        IList<IProperty> GetGlobalProperties(string key);

        /// <summary>
        /// Gets Name property of given data
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>property name</returns>
        string GetName(IDictionary<string, object> data);

        /// <summary>
        /// Creates property collection - information derived from screen data
        /// </summary>
        /// <param name="scriptInfo">screen dat</param>
        /// <returns>property collection</returns>
        IList<IProperty> GetProperties(IScriptAccessInfo scriptInfo);

        /// <summary>
        /// Creates property collection - information derived from key/value pairs
        /// </summary>
        /// <param name="data">all properties dictionary</param>
        /// <returns>property collection</returns>
        IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data);

        /// <summary>
        /// Gets property from data
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>properties</returns>
        IProperty GetProperty(IDictionary<string, object> data);

        /// <summary>
        /// Creates property using given values
        /// </summary>
        /// <param name="name">name of property</param>
        /// <param name="type">type of the property</param>
        /// <param name="value">default value</param>
        /// <param name="enumList">enum collection</param>
        /// <returns>property</returns>
        IProperty GetProperty(string name, string type, int value, IEnumerable<IEnumValueItem> enumList);

        /// <summary>
        /// Gets property with given data
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="type">type</param>
        /// <param name="value">value</param>
        /// <param name="bindable">is bindable</param>
        /// <param name="hidden">is hidden</param>
        /// <returns>property</returns>
        IProperty GetProperty(string name, string type, object value, Bindable bindable, bool hidden);

        /// <summary>
        /// Gets property with given data
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="type">type</param>
        /// <param name="value">value</param>
        /// <param name="bindable">is bindable</param>
        /// <returns>property</returns>
        IProperty GetProperty(string name, string type, object value, Bindable bindable);

        /// <summary>
        /// Gets property with given data
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="type">type</param>
        /// <param name="value">value</param>
        /// <param name="hidden">is hidden</param>
        /// <returns>property</returns>
        IProperty GetProperty(string name, string type, object value, bool hidden);

        /// <summary>
        /// Gets property with given data
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="type">type</param>
        /// <param name="value">value</param>
        /// <returns>property</returns>
        IProperty GetProperty(string name, string type, object value);

        /// <summary>
        /// Creates property using given values
        /// </summary>
        /// <param name="name">name of property</param>
        /// <param name="type">type of the property</param>
        /// <param name="value">default value</param>
        /// <param name="enumList">enum collection</param>
        /// <param name="bindable">whether the property needs binding or not</param>
        /// <param name="hidden">whether the property has to be displayed in the inspector or not</param>
        /// <returns>property</returns>
        IProperty GetProperty(string name, string type, int value, IEnumerable<IEnumValueItem> enumList, Bindable bindable, bool hidden);
        /// <summary>
        /// Creates a property that holds other properties as its children, used for struct-like
        /// values. The children argument is optional; when it is left out the default is null, so a
        /// struct property can be made first and filled later, and callers must not assume the
        /// children list is given at creation. The children are passed as an enumerable, so the
        /// order in which they are enumerated is the order the caller supplies, and a sequence that
        /// can only be read once should be materialized before it is passed in.
        /// </summary>
        IProperty GetStructProperty(string name, IEnumerable<IProperty> children = null);
    }
}
