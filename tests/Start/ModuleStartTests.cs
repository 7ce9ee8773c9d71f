/*
 * Checks that OnInitialized on a ModuleBase starts the screen controller the module supplies.
 * RecordingModule resolves a singleton RecordingController in InitializeDependencies and returns
 * it from ScreenController. The controller records each start step as it is called and counts
 * ProjectOpened events. That lets the test check the step order and that the event subscription
 * was made exactly once.
 */
namespace Bellero.Tests.Start
{
    using System.Collections.Generic;
    using Bellero.Core.ViewManagement;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// A designer module starts when the module catalog initializes it: it resolves its screen controller, which then
    /// creates its commands, subscribes to the application events and shares its view keys, in that order.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ModuleStartTests
    {
        [Fact]
        public void InitializedModuleStartsItsScreenControllerOnce()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            provider.RegisterInstance<IEventManager>(events);
            // A singleton, so the controller the module resolved is the same instance the test
            // resolves afterwards to read its steps.
            provider.RegisterSingleton<RecordingController>();

            var module = new RecordingModule(provider);
            // OnInitialized is given null; the module has to work only through the provider passed
            // to its constructor.
            module.OnInitialized(null);

            var controller = provider.Resolve<RecordingController>();
            Assert.Equal(new[] { "commands", "events", "keys" }, controller.Steps);
            // One publish must be counted once; a duplicate subscription would make it 2.
            events.Publish(new ProjectOpened());
            Assert.Equal(1, controller.ProjectsOpened);
        }

        public class ProjectOpened
        {
        }

        public class RecordingController : ScreenControllerBase
        {
            public RecordingController(IUIServiceProvider uiServiceProvider)
                : base(uiServiceProvider, null)
            {
            }

            public List<string> Steps { get; } = new List<string>();

            public int ProjectsOpened { get; private set; }

            public override void StoreViewCompositionKeysForSharing() => Steps.Add("keys");

            protected override void InitializeCommands() => Steps.Add("commands");

            protected override void SubscribeEvents()
            {
                Steps.Add("events");
                // EventManager comes from the base class and is the IEventManager registered in
                // the test, so published ProjectOpened events reach this handler.
                EventManager.Subscribe<ProjectOpened>(_ => ProjectsOpened++);
            }
        }

        private sealed class RecordingModule : ModuleBase
        {
            private ScreenControllerBase _screenController;

            public RecordingModule(IUIServiceProvider uiServiceProvider)
                : base(uiServiceProvider)
            {
            }

            protected override ScreenControllerBase ScreenController => _screenController;

            protected override string ConfigurationFileMapSettingName() => "NoSuchTypeRegister";

            protected override void InitializeDependencies() => _screenController = UiServiceProvider.Resolve<RecordingController>();
        }
    }
}
