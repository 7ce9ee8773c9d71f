namespace Bellero.Tests.Converters
{
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.Converters;
    using Bellero.Modules.Converters.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ConverterManagement;
    using Xunit;

    /// <summary>
    /// The converters module as the designer's start creates it, from the type register that ships with 058: its editor
    /// adds a converter of the kind picked in its add menu as one undoable step; the undo deletes it and the redo brings
    /// it back from its backup with its id and kind.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ConverterAddTests
    {
        [Fact]
        public async Task ALinearConverterAddedByTheEditorIsDeletedByTheUndoAndComesBackWithTheRedo()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance((IProgressService)new NoProgressWindow().GetTransparentProxy());
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            using (ShippedTypeRegister.InCurrentDirectory("Converters", "ConvertersTypeRegister.config"))
            {
                new ConvertersModule(provider).OnInitialized(null);
            }

            var editor = (ConvertersViewModel)provider.Resolve<object>(ConvertersScreenController.ConverterViewCompositionKey.ViewModelKey);
            context.SetCurrentEditor(editor);
            editor.Activate(project);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IConverterService>(project);

            editor.AddCommand.Execute(ConvertersViewModel.ConverterTypeCollection.Single(k => k.Name == "Linear"));
            var added = Assert.Single(await service.GetByFilterAsync<Converter>().ToListAsync());
            Assert.Equal("Linear", added.ConverterType);

            await context.Undo();
            Assert.Empty(await service.GetByFilterAsync<Converter>().ToListAsync());
            await context.Redo();

            var restored = Assert.Single(await service.GetByFilterAsync<Converter>().ToListAsync());
            Assert.Equal(new object[] { added.UniqueId, "Linear" }, new object[] { restored.UniqueId, restored.ConverterType });
        }

        /// <summary>The progress window of a step: it shows nothing (no call answers with anything).</summary>
        private sealed class NoProgressWindow : RealProxy
        {
            public NoProgressWindow()
                : base(typeof(IProgressService))
            {
            }

            public override IMessage Invoke(IMessage msg) => new ReturnMessage(null, null, 0, ((IMethodCallMessage)msg).LogicalCallContext, (IMethodCallMessage)msg);
        }
    }
}
