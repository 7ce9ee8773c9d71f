namespace Bellero.DomainLayer.Interface.Models.Validations
{
    /// <summary>Interface for Validation.</summary>
    public interface IValidationTarget
    {
        /// <summary>Validate simulation properties.</summary>
        void InitializeSimulationValidationProperties();

        /// <summary>Validate properties.</summary>
        void InitializeValidation();

        /// <summary>Validates the properties.</summary>
        void ValidateProperties();
    }
}
