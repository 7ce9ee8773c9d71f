namespace Bellero.Tests.CrossReference
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// The binding service the designer registers: the cross-reference view opens the binding selector on the object the
    /// searched text names (a variable, or an object of the screen the binding stands in), and the editors read the
    /// bindings set on the objects under a parent (the variables a logging group already logs).
    /// </summary>
    [Collection("UIServiceProvider")]
    public class BindingServiceTests
    {
        [Fact]
        public async Task TheFirstNameOfABindingNamesItsSourceAndTheBindingsOfAParentAreRead()
        {
            var screen = new Screen { UniqueId = Guid.NewGuid(), Name = "Main" };
            var lamp = new GraphicObject
            {
                UniqueId = Guid.NewGuid(), Name = "Lamp1", FullName = "Main.Lamp1", ParentIds = { screen.UniqueId },
                Width = new BindingValue(BindingType.Variable, "Motor1.Speed", bindingSources: new List<BindingSource> { new BindingSource { ObjectType = ObjectType.Variable, ObjectFullName = "Motor1" } }),
            };
            var other = new GraphicObject { UniqueId = Guid.NewGuid(), Name = "Lamp1", ParentIds = { Guid.NewGuid() } };
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var bindings = provider.Resolve<IServiceClientFactory>().GetInstance<IBindingService>(project);
            await bindings.AddRangeAsync(new PropertyObject[] { new Variable { UniqueId = Guid.NewGuid(), Name = "Motor1" }, screen, other, lamp }, null);

            Assert.Equal("Variable Motor1", Describe(await bindings.GetPrimaryBindingSourceAsync(BindingType.Variable, "Motor1.Speed")));
            Assert.Equal("GraphicObject Main.Lamp1", Describe(await bindings.GetPrimaryBindingSourceAsync(BindingType.GraphicObject, "Lamp1", screen.UniqueId)));
            Assert.Null(await bindings.GetPrimaryBindingSourceAsync(BindingType.Variable, "Motor2"));
            Assert.Equal(new[] { "Motor1" }, await bindings.GetByTargetFilterAsync(t => t.ParentIds.Contains(screen.UniqueId), b => b.BindingType == BindingType.Variable, b => b.BindingSources[0].ObjectFullName));
        }

        private static string Describe(BindingSource source) => $"{source.ObjectType} {source.ObjectFullName}";
    }
}
