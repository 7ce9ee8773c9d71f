/*
 * Checks that disposing the array editor detaches it from the VariableTypeProvider. The editor and
 * the provider are built on a started designer with an open project, and the editor is disposed
 * before the handler is attached. A refresh of the provider afterwards must raise no change of
 * SupportedVariableTypes on the editor.
 */
namespace Bellero.Tests.Variables
{
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Main.Objects;
    using Bellero.Main.Services;
    using Bellero.Modules.Variables;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using Xunit;

    /// <summary>
    /// A closed (disposed) array editor no longer follows the variable types of the provider that outlives it.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class UdtEditorDisposeTests
    {
        [Fact]
        public async Task AClosedArrayEditorIsNoLongerToldOfChangedVariableTypes()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
            provider.RegisterSingleton<IApplicationService, ApplicationService>();
            // Resolving the progress service gives null.
            provider.Register<IProgressService>(() => null);
            DomainServicesTests.OpenProject(provider);
            var types = new VariableTypeProvider(provider);
            var arrays = new ArrayEditorViewModel(provider, provider.Resolve<IDomainServiceProvider>(), types);
            arrays.Dispose();

            var told = false;
            // The handler is attached only after Dispose, so it can see nothing but what the
            // refresh raises.
            arrays.PropertyChanged += (sender, e) => told |= e.PropertyName == nameof(arrays.SupportedVariableTypes);
            // If the editor were still subscribed, this refresh would raise
            // SupportedVariableTypes.
            await types.RefreshAsync();

            Assert.False(told);
        }
    }
}
