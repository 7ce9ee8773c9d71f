/*
 * After the project has loaded, switches variable bindings used in expressions and bindings on
 * unloaded panels to a changed binding source.
 */
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_45498_AfterLoad : ICompatibilityMigrator
    {
        /// <summary>
        /// The cache path is accepted for the migrator's constructor shape but not stored.
        /// </summary>
        public Compatibility_HMI_45498_AfterLoad(string currentProjectCachePath)
        {
        }

        /// <summary>
        /// Resolved on every access; Default is not null-checked here, unlike the service result
        /// itself.
        /// </summary>
        public IBindingServiceInternal BindingService => DomainServiceLocator.Default.Resolve<IBindingServiceInternal>();

        public IVariableService VariableService => DomainServiceLocator.Default.Resolve<IVariableService>();
        
        public void Migrate()
        {
            // The implementor registered under "Variable" is cast to the variable-specific
            // interface to reach the expression case; if none is registered, only the panel step
            // runs.
            IBindingImp bindingImpl = BindingService?.GetBindingImplementor("Variable");
            if (bindingImpl != null)
                ((IVariableBindingImp)bindingImpl).ChangeBindingSourceForExpressionCase(true);

            BindingService?.ChangeBindingSourceForPanelUnloadedCase();
        }
    }
}
