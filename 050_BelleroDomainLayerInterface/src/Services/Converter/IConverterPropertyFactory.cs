using System;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Converter
{
    /// <summary>
    /// Interface for creating model objects for converters
    /// </summary>
    public interface IConverterPropertyFactory
    {
        /// <summary>
        /// Gets the default expression converter properties.
        /// </summary>
        IList<IProperty> GetDefaultExpressionConverterProperties();

        /// <summary>
        /// Gets the default range converter properties.
        /// </summary>
        /// <param name="fromType">Type</param>
        /// <param name="toType">Type</param>
        /// <returns>List of IProperty</returns>
        IList<IProperty> GetDefaultRangeConverterProperties(int? fromType = null, int? toType= null);

        /// <summary>
        /// Gets the default scale converter properties.
        /// </summary>
        IList<IProperty> GetDefaultScaleConverterProperties();

        /// <summary>
        /// Gets the default unit converter properties.
        /// </summary>
        IList<IProperty> GetDefaultUnitConverterProperties();

        /// <summary>
        /// Gets the active enum names.
        /// </summary>
        IEnumerable<IEnumValueItem> GetEnumList<T>();
        /// <summary>
        /// Properties of an expression converter filled from serialized data.
        /// </summary>
        IPropertyCollection GetExpressionConverterProperties(IDictionary<string, object> data);

        /// <summary>
        /// Gets the properties.
        /// </summary>
        IPropertyCollection GetProperties(IConverterData target);

        /// <summary>
        /// Gets the Range by type.
        /// </summary>
        /// <param name="fromType">From type</param>
        /// <param name="toType">To type</param>
        /// <returns>IEnumerable</returns>
        IEnumerable<IProperty> GetRangeByType(int fromType, int toType);

        /// <summary>
        /// Properties of a range converter filled from serialized data.
        /// </summary>
        IPropertyCollection GetRangeConverterProperties(IDictionary<string, object> data);

        /// <summary>
        /// Properties of a scale converter filled from serialized data.
        /// </summary>
        IPropertyCollection GetScaleConverterProperties(IDictionary<string, object> data);

        /// <summary>
        /// Properties of a unit converter filled from serialized data.
        /// </summary>
        IPropertyCollection GetUnitConverterProperties(IDictionary<string, object> data);

        /// <summary>
        /// Gets the updated struct parent.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="propertyIndex">Index of the property.</param>
        /// <returns>IProperty.</returns>
        IProperty GetUpdatedStructParent(IPropertyValue item, int propertyIndex);

        /// <summary>
        /// Refreshes the properties.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="unitTypeCategory">The unit type category.</param>
        void RefreshProperties(IConverterData model, int unitTypeCategory, string propertyName);

        /// <summary>
        /// Refreshes the properties.
        /// </summary>
        /// <param name="defaultRangeProperty">The default range property.</param>
        /// <param name="selectedTypeIndex">Index of the selected type.</param>
        /// <param name="propertyName">Name of the property.</param>
        void RefreshRangeDefaultProperties(ref IProperty defaultRangeProperty, int selectedTypeIndex, string propertyName);

        /// <summary>
        /// Refreshes the properties.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="selectedFromType">Type of the selected from.</param>
        /// <param name="selectedToType">Type of the selected to.</param>
        void RefreshRangeProperties(IConverterData model, int selectedFromType, int selectedToType, string propertyName);

        /// <summary>
        /// Refreshes the properties.
        /// </summary>
        /// <param name="rangeProperty">The range property.</param>
        /// <param name="selectedFromType">Type of the selected from.</param>
        /// <param name="selectedToType">Type of the selected to.</param>
        void RefreshRangeProperties(IProperty rangeProperty, int selectedFromType, int selectedToType, string propertyName);
    }
}
