using System;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.Shared
{
    /// <summary>Adding a variable by its name (the binding selector's add): whether the name can be taken, and the new variable.</summary>
    public interface IVariableAddAction
    {
        Task<string> CanCreateVariableAsync(IVariableService service, string variableName);

        Variable CreateNewItemToAdd(IPropertyObjectFactory propertyObjectFactory, string variableName, string variableType);
    }

    /// <summary>The rules and the new object of <see cref="IVariableAddAction"/>.</summary>
    public class VariableAddAction : IVariableAddAction
    {
        /// <summary>The message that refuses <paramref name="variableName"/> as the name of a new variable: it breaks the naming rules or another variable has it; null when the name can be taken.</summary>
        public static async Task<string> CanCreateVariableAsync(IVariableService service, string variableName)
        {
            if (service == null || NameValidationHelper.ValidateName(ObjectType.Variable, variableName).Any())
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.FeedbackZone.Localization", "ERROR_INVALIDCHARACTERS");
            }

            var taken = await service.GetNamesAndIdsAsync<Variable>(v => v.ParentId == null && v.Name == variableName).AnyAsync().ConfigureAwait(true);
            return taken ? LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_VARIABLE_EXISTS") : null;
        }

        /// <summary>A new variable of the factory with the name and the data type, and the type's default initial value.</summary>
        public static Variable CreateNewItemToAdd(IPropertyObjectFactory propertyObjectFactory, string variableName, string variableType)
        {
            if (!(propertyObjectFactory?.CreatePropertyObject(ObjectType.Variable) is Variable variable))
            {
                throw new InvalidOperationException("Unable to create property object : Variable");
            }

            variable.Name = variableName;
            variable.DataType = variableType;
            variable.InitialValue = VariableHelper.GetDefaultInitialValue(variableType);
            return variable;
        }

        Task<string> IVariableAddAction.CanCreateVariableAsync(IVariableService service, string variableName) => CanCreateVariableAsync(service, variableName);

        Variable IVariableAddAction.CreateNewItemToAdd(IPropertyObjectFactory propertyObjectFactory, string variableName, string variableType) =>
            CreateNewItemToAdd(propertyObjectFactory, variableName, variableType);
    }
}
