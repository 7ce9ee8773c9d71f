/*
 * Adds a screen with one local variable, Counter. It then opens the local-variable binding
 * selector on a binding whose source points at a local variable that does not exist, and checks
 * that the grid still lists Counter. The dangling source is built from a fresh GUID, so no lookup
 * of it can succeed.
 */
namespace Bellero.Tests.ScreenDesign
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.TabManagement;
    using Bellero.Modules.ScreenDesign.ViewModels.BindingSelector;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.ScreenDesign;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>The local-variable binding selector of a screen lists the screen's local variables.</summary>
    [Collection("UIServiceProvider")]
    public class LocalVariableBindingSelectorTests
    {
        [Fact]
        public async Task OpenedOnABindingToADeletedLocalVariableItStillListsTheScreensLocalVariables()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            var screenId = (await factory.GetInstance<IScreenDesignService>(store).AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null))[0].UniqueId;
            // The local-variable service is scoped to the new screen by its id, so Counter belongs
            // to that screen.
            await factory.GetInstance<ILocalVariableService>(store, screenId).AddRangeAsync(new[] { new LocalVariable { Name = "Counter", DataType = "INT" } }, null);

            var selector = new LocalVariableBindingSelectorViewModel(provider, factory);
            // ScreenId tells the selector which screen's variables to list, and
            // InitialBindingSource is the binding the dialog opens on.
            await selector.InitializeAsync(new BindingSelectorDialogOptions(BindingType.LocalVariable, store)
            {
                ScreenId = screenId,
                InitialBindingSource = new BindingSource { ObjectType = ObjectType.LocalVariable, ObjectId = Guid.NewGuid(), ObjectFullName = "Deleted" },
            });

            // The list holds exactly Counter: the unknown source adds no entry and does not empty
            // the list.
            Assert.Equal(new[] { "Counter" }, selector.PageSource.Items.Cast<GridViewItem>().Select(i => i.Name));
        }
    }
}
