/*
 * Exercises the domain's property-object factory by creating graphic objects by subtype and by
 * copying a group with its child. Each test gets the factory from the shared DomainServiceProvider
 * after calling RegisterServices on it. The copy test changes a plain value and a binding's
 * fallback on the copy and checks that the originals keep theirs, which shows the copy does not
 * share those value objects.
 */
using System.Linq;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Xunit;

namespace Bellero.Tests.ScreenDesign
{
    /// <summary>The domain's object factory as the screen editor uses it to place and copy graphic objects (the WPF canvas does not run here).</summary>
    public sealed class PropertyObjectFactoryTests
    {
        /// <summary>
        /// It registers on the singleton each time it runs, so every test that calls it registers
        /// again on the same instance.
        /// </summary>
        private static IPropertyObjectFactory Factory()
        {
            var provider = DomainServiceProvider.Instance;
            ((DomainServiceProvider)provider).RegisterServices();
            return provider.GetService<IPropertyObjectFactory>();
        }

        [Fact]
        public void AToolWithAClassOfItsOwnGivesAnObjectOfThatClassWithANewId()
        {
            var factory = Factory();

            // AlarmSummary has a class of its own and comes back as that class with its SubType
            // kept, while Lamp comes back as a plain GraphicObject.
            var summary = factory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, "AlarmSummary");
            var lamp = factory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, "Lamp");

            Assert.IsType<AlarmSummary>(summary);
            Assert.Equal("AlarmSummary", summary.SubType);
            Assert.IsType<GraphicObject>(lamp);
            Assert.NotEqual(summary.UniqueId, lamp.UniqueId);
        }

        [Fact]
        public void ACopyOfAGroupHasNewIdsAndAPlaceOfItsOwn()
        {
            var factory = Factory();
            var group = factory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, "Group");
            var lamp = factory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, "Lamp");
            // Parent and Children are both set by hand, so the group and the lamp point at each
            // other before the copy.
            lamp.Parent = group;
            group.Children.Add(lamp);
            group.SetValue("Location.Left", 40);
            // This binding has a fallback of 10. Changing the copy's fallback to 30 must leave
            // this one at 10, so the BindingValue itself has to be copied.
            lamp.SetValue("Location.Top", new BindingValue { BindingText = "LampTop", FallbackValue = 10 });

            var copy = factory.CreateCopy(group, new CopyOptions(true, false));
            copy.SetValue("Location.Left", 60);
            ((BindingValue)copy.Children[0].GetValue("Location.Top")).FallbackValue = 30;

            Assert.Equal(40, group.GetValue("Location.Left"));
            Assert.Equal(60, copy.GetValue("Location.Left"));
            Assert.Equal(10, ((BindingValue)lamp.GetValue("Location.Top")).FallbackValue);
            var copiedLamp = Assert.Single(copy.Children);
            // The copied child's Parent is the copy, not the original group.
            Assert.Same(copy, copiedLamp.Parent);
            // No unique id anywhere in the copy's tree appears in the original's tree.
            Assert.Empty(copy.EnumerateSelfAndAllChildren().Select(x => x.UniqueId).Intersect(group.EnumerateSelfAndAllChildren().Select(x => x.UniqueId)));
        }
    }
}
