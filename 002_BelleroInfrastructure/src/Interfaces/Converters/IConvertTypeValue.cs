/*
 * Describes a converter by a read-only ConverterTypes value, Name and DisplayName, with
 * UpdateDisplayText as the only member that can refresh the shown text.
 */
#region Using Directives

using Bellero.DomainLayer.Interface;

#endregion Using Directives

namespace Bellero.Infrastructure.Interfaces.Converters
{
    /// <summary>
    /// Represents the Interface of the IConvertTypeValue
    /// </summary>
    public interface IConvertTypeValue
    {
        #region Properties

        ConverterTypes ConverterType { get; }

        string Name { get; }

        string DisplayName { get; }

        #endregion Properties

        #region Methods

        void UpdateDisplayText();

        #endregion Methods
    }
}
