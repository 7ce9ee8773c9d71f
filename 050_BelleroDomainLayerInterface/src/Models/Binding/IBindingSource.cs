using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Binding Source
    /// </summary>
    public interface IBindingSource: IDictionarySerializer, IDisposable
    {
        /// <summary>
        ///     Gets an object designated as the data source for this Binding.
        /// </summary>
        /// <value>The data.</value>
        object Data { get; }

        /// <summary>
        ///     Gets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        string ElementName { get; }

        /// <summary>
        ///     Gets the type of the source property.
        /// </summary>
        /// <value>The type of the source property.</value>
        string SourcePropertyType { get; }

        /// <summary>
        ///     Gets the source value.
        /// </summary>
        /// <value>The source value.</value>
        IReadOnlyDictionary<string, object> SourceValue { get; }

        /// <summary>
        ///     Gets the target property.
        /// </summary>
        /// <value>The target property.</value>
        IProperty TargetProperty { get; }

        /// <summary>
        ///     Gets the source class.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <returns>TSource.</returns>
        TSource GetSourceClass<TSource>() where TSource : class;

        /// <summary>
        ///     Sets the source value.
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        void SetSourceValue(IDictionary<string, object> sourceValue);

        /// <summary>
        ///     Deep copies the current binding source.
        /// </summary>
        /// <returns>IBindingSource.</returns>
        IBindingSource Clone();

        /// <summary>
        ///     Gets the save dictionary.
        /// </summary>
        /// <param name="newBindingValue">The new binding value.</param>
        /// <returns>Dictionary&lt;System.String, System.Object&gt;.</returns>
        Dictionary<string, object> GetSaveDictionary(string newBindingValue);

        /// <summary>
        ///     Sets the target property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="raiseSourceValueEvent">If set to <c>true</c>, raise source value updated event.</param>
        void SetTargetProperty(IProperty property, bool raiseSourceValueEvent = true);

        /// <summary>
        ///     Performs synchronization from source to target objects
        /// </summary>
        void Synchronize();

        /// <summary>
        ///     Occurs when [source updated].
        /// </summary>
        event EventHandler SourceUpdated;

        /// <summary>
        ///     Occurs when [binding source value updated].
        /// </summary>
        event EventHandler BindingSourceValueUpdated;
    }
}
