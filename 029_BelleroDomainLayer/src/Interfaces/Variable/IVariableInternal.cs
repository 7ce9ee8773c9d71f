namespace Bellero.DomainLayer.Interfaces.Variable
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Services.Variable;

    internal interface IVariableInternal : IVariable
    {
        /// <summary>
        /// Gets or sets the type of the user defined variable.
        /// </summary>
        IVariableType UdtType { get; set; }

        /// <summary>
        /// The data type of the variable.
        /// </summary>
        string DataType { get; set; }

        /// <summary>
        /// Get or set whether variable handling property change events.
        /// </summary>
        bool HandleEvents { get; set; }

        /// <summary>
        /// Read-only here, so this flag can't be changed through this interface.
        /// </summary>
        bool IsInternal { get; }

        IVariableFactory VariableFactory { get; }

        VariableTypes VariableType { get; set; }

        /// <summary>
        /// Gets or sets whether the variable is added in collection.
        /// </summary>
        bool IsAddedInCollection { get; set; }

        /// <summary>
        /// Returns only the errors already recorded for this property by the given handler.
        /// </summary>
        IEnumerable<IFeedbackItem> GetExistingErrorsForHandler(string propertyName, VariableServiceModelHandler handler);

        /// <summary>
        /// Revalidate variable type and collection key property.
        /// </summary>
        void RevalidateProperties();

        /// <summary>
        /// Set the variable initial value based on consumed memory.
        /// </summary>
        void SetDefaultInitialValue();

        /// <summary>
        /// Call after the type or array dimension changes so the size stays in step with the type.
        /// </summary>
        void UpdateVariableSize();
    }
}
