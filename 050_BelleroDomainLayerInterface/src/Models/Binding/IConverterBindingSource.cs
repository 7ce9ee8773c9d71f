using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Expression;
using System;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents converter binding source
    /// </summary>
    public interface IConverterBindingSource: IBindingSource
    {
        /// <summary>
        ///     Gets the converter.
        /// </summary>
        /// <value>The converter.</value>
        IConverterData Converter { get; }

        /// <summary>
        ///     Gets or sets the expression.
        /// </summary>
        /// <value>The expression.</value>
        IExpression Expression { get; set; }

        /// <summary>
        ///     Gets the type of the validated converter based on its source type.
        /// </summary>
        /// <param name="newConverterType">New type of the converter.</param>
        /// <returns>Existed converter type based on source type.</returns>
        bool ConverterTypeChangeValidator(string newConverterType);

        /// <summary>
        ///     Converts to default the converter value when source type set to Undefined.
        /// </summary>
        void ConverterUndefinedValidation();

        /// <summary>
        ///     Gets the type of the converter.
        /// </summary>
        /// <param name="rangeType">Converter range type</param>
        /// <returns>Converter type.</returns>
        string GetConverterType(string rangeType);
    }
}
