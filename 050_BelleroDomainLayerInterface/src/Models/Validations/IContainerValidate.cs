namespace Bellero.DomainLayer.Interface.Models.Validations
{
    /// <summary>Interface for Container Validation.</summary>
    public interface IContainerValidate
    {
        /// <summary>Validates the all properties.</summary>
        void ValidateAllProperties();
    }
}
