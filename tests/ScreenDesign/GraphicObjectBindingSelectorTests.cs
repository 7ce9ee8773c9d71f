/*
 * Builds screen number 1 holding one lamp, opens the graphic-object binding selector in
 * cross-reference mode, picks the lamp's Location, and checks the result that OK leaves in
 * DialogContext. The lamp is added to the screen's children and then announced through
 * NotifyAddRangeAsync, so the service knows of it before the selector loads the screen's objects.
 */
namespace Bellero.Tests.ScreenDesign
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.BindingManagement;
    using Bellero.Modules.ScreenDesign.ViewModels.BindingSelector;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>
    /// The graphic-object binding selector as the cross-reference search opens it: it shows the objects of the screen
    /// whose number is given, and OK hands back the binding to the chosen object's property with that screen.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class GraphicObjectBindingSelectorTests
    {
        [Fact]
        public async Task TheChosenObjectOfScreenOneIsHandedBackWithItsScreen()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            // The first entry of the returned list is the new screen, and its UniqueId is what the
            // result must hand back.
            var screenId = (await factory.GetInstance<IScreenDesignService>(store).AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null))[0].UniqueId;
            var screenService = factory.GetInstance<IScreenService>(store, screenId);
            var lamp = new GraphicObject { UniqueId = Guid.NewGuid(), Name = "Lamp1", SubType = "Lamp" };
            (await screenService.GetScreenAsync()).Children.Add(lamp);
            await screenService.NotifyAddRangeAsync(new PropertyObject[] { lamp }, null);

            var selector = new GraphicObjectBindingSelectorViewModel(provider, factory);
            await selector.InitializeAsync(new BindingSelectorDialogOptions(BindingType.PropertyBinding, store) { ShowCrossReferenceSelector = true });
            // The selector shows one node for the screen, and Lamp1 is among that node's children.
            selector.SelectedGraphicObject = selector.GraphicObjects.Single().Children.Single(o => o.Name == "Lamp1");
            selector.SelectedProperty = nameof(GraphicObject.Location);
            selector.OkCommand.Execute(null);

            var result = (BindingDialogResult)selector.DialogContext;
            // The binding text joins the object type, the object name and the property, as in
            // "$GraphicObject.Lamp1.Location".
            Assert.Equal("$GraphicObject.Lamp1.Location", result.BindingValue.BindingText);
            // The result names the screen both by its unique id and by its number 1, with
            // "ScreenId" as the chosen option.
            Assert.Equal((screenId, 1, "ScreenId"), (result.ScreenUniqueId, result.ScreenOrContentId, result.SelectedScreenOption));
        }
    }
}
