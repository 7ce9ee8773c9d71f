/*
 * Abstract base for import strategies. It holds the variable service, the type service and one
 * VariableImportFactory, and fixes the order of TryImport: types at 25% progress, variables at
 * 50%, then CleanUp on the factory. Subclasses supply CanImport and both creation passes, which
 * share the IgnoredVariableItem returned to the caller.
 */
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using System;
using Bellero.DomainLayer.Services.Variable.ImportExport.Model;
using Bellero.DomainLayer.Services.Variable.ImportExport.States;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Interface.Services.Variable;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    internal abstract class ImportType : IImportType
    {
        protected IVariableService Service { get; }

        protected VariableImportFactory Factory { get; }

        protected IVariableTypeService VarTypeService { get; }

        protected ImportType(IVariableService service, IVariableTypeService variableTypeService)
        {
            // Both services are required; a null argument throws before the factory is built.
            Service = service ?? throw new ArgumentNullException(nameof(service));
            VarTypeService = variableTypeService ?? throw new ArgumentNullException(nameof(variableTypeService));
            Factory = new VariableImportFactory(service, variableTypeService, false);
        }

        public abstract bool CanImport();

        public virtual IgnoredVariableItem TryImport()
        {
            var ignoredVariableItem = new IgnoredVariableItem();
            Service.UpdateImportProgress(25, "TXT_VARIABLE_IMPORT_CREATING_TYPE");
            TryCreateVariableTypes(ignoredVariableItem);
            Service.UpdateImportProgress(50, "TXT_VARIABLE_IMPORT_CREATING_VARIABLE");
            TryCreateVariables(ignoredVariableItem);
            Factory.CleanUp();
            return ignoredVariableItem;
        }

        protected abstract void TryCreateVariables(IgnoredVariableItem ignoredVariableItem);

        protected abstract void TryCreateVariableTypes(IgnoredVariableItem ignoredVariableItem);
    }
}
