/*
 * Stores a screen and a graphic object whose Width binds variable "Motor1", then searches the
 * cross-reference service for that variable. It checks the single hit's target type, path,
 * property and parent screen. Replace-all with "Pump1" then rewrites the binding text on the very
 * object that was stored.
 */
namespace Bellero.Tests.CrossReference
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.CrossReferenceManagement;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>
    /// A variable bound by an object on a screen: the cross-reference search (as the cross-reference view sends it to the
    /// service the designer registers) lists the object with the screen it stands on, and replace-all renames the
    /// variable in the object's binding.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ScreenCrossReferenceTests
    {
        [Fact]
        public async Task AVariableUsedOnAScreenIsListedThereAndReplaceAllRenamesIt()
        {
            var screen = new Screen { UniqueId = Guid.NewGuid(), Name = "Main" };
            var lamp = new GraphicObject
            {
                UniqueId = Guid.NewGuid(), Name = "Lamp1", ParentIds = { screen.UniqueId },
                Width = new BindingValue(BindingType.Variable, "Motor1", bindingSources: new List<BindingSource> { new BindingSource { ObjectType = ObjectType.Variable } }),
            };
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var crossReference = provider.Resolve<IServiceClientFactory>().GetInstance<ICrossReferenceService>();
            // Only the screen and the lamp are stored; no Variable object named Motor1 is added.
            await crossReference.AddRangeAsync(new PropertyObject[] { screen, lamp }, null);

            // SearchAsync yields base items; the cast to BindingReferenceItem exposes the target
            // fields checked below.
            var hits = await crossReference.SearchAsync(new BindingSearchInfo { BindingType = BindingType.Variable, SearchText = "Motor1", StoreInfo = project })
                .Cast<BindingReferenceItem>().ToListAsync();

            var hit = Assert.Single(hits);
            Assert.Equal("GraphicObject Lamp1 Width", $"{hit.TargetType} {hit.TargetPath} {hit.TargetPropertyName}");
            // The hit carries the lamp's ParentIds, which name the screen.
            Assert.Equal(new[] { screen.UniqueId }, hit.ParentIds);
            // ReplaceAsync is handed the hits both as binding ids and as target info, and it
            // reports one replacement.
            Assert.Equal(1, await crossReference.ReplaceAsync(new BindingReplaceInfo
            {
                ReplaceText = "Pump1", ReplaceOption = ReplaceOption.Partial, BindingIds = hits.Select(h => h.BindingId).ToList(), TargetInfo = hits, StoreInfo = project
            }));
            // The new text is visible on the same lamp instance that was passed to AddRangeAsync.
            Assert.Equal("Pump1", ((BindingValue)lamp.Width).BindingText);
        }
    }
}
