/*
 * Builds property object models and screen models from a type name, either empty or from a saved
 * dictionary. The overloads that take no ModelType leave that choice to the implementation.
 */
using Bellero.SharedInterfaces.Defines;
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IGraphicObjectModelFactory
    {
        IPropertyObject CreateModel(string type);
        IPropertyObject CreateModel(string type, ModelType modelType);
        IPropertyObject CreateModelFromData(string type, IDictionary<string, object> data);
        IPropertyObject CreateModelFromData(string type, IDictionary<string, object> data, ModelType modelType);
        IScreen CreateScreenModel(string type);
        /// <summary>
        /// A screen loaded from data takes an explicit integer id alongside the dictionary.
        /// </summary>
        IScreen CreateScreenModelFromData(int id, IDictionary<string, object> data);
    }
}
