/*
 * Joins a property with change notification and dictionary serialization, and attaches a
 * replaceable rule that validates it.
 */
namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    using Bellero.SharedInterfaces.Interfaces;

    using System.ComponentModel;

    /// <summary>Represents a contract for validated property.</summary>
    public interface IValidatedProperty : IProperty, INotifyPropertyChanged, IDictionarySerializer
    {
        IValidationRule ValidationRule { get; set; }
    }
}
