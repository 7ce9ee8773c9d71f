using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Converter
{
    /// <summary>
    ///     Represents converter type value
    /// </summary>
    public interface IConverter: IPropertyObject, IDictionarySerializer, IDisposable, IPropertyValue
    {
        /// <summary>
        ///     Gets or sets the type of the source.
        /// </summary>
        /// <value>The type of the source.</value>
        string SourceType { get; set; }

        /// <summary>
        ///     Gets or sets the target property.
        /// </summary>
        /// <value>The target property.</value>
        IProperty TargetProperty { get; set; }

        /// <summary>
        ///     Gets or sets the type of the target.
        /// </summary>
        /// <value>The type of the target.</value>
        string TargetType { get; set; }

        /// <summary>
        ///     Converts the specified <paramref name="value" />
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted value</returns>
        object Convert(object value);

        /// <summary>
        ///     Converts back the specified <paramref name="value" />
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted value.</returns>
        object ConvertBack(object value);

        /// <summary>
        ///     Gets the enum values.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>IEnumerable&lt;IEnumItem&gt;.</returns>
        IEnumerable<IEnumValueItem> GetEnumValues(string key);
    }
}
