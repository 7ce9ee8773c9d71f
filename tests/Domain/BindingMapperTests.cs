using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Binding;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class BindingMapperTests
    {
        [Fact]
        public void AOneWayBindingIsCheckedByTheTypesOfItsVariableAndProperty()
        {
            // The keys are the type names that variables carry; a lower-case name is looked up upper-case.
            Assert.Equal(ErrorLevels.Success, BindingMapper.GetOneWayBindingMapValue(nameof(VariableTypes.BOOL), "int"));
            Assert.Equal(ErrorLevels.Error, BindingMapper.GetOneWayBindingMapValue(nameof(VariableTypes.BOOL), nameof(VariableTypes.STRING)));
            // A click-trigger target never binds, and a source type that no row holds gives no match.
            Assert.Equal(ErrorLevels.NoMatchFound, BindingMapper.GetOneWayBindingMapValue(nameof(VariableTypes.BOOL), nameof(VariableTypes.ClickTrigger)));
            Assert.Equal(ErrorLevels.NoMatchFound, BindingMapper.GetOneWayBindingMapValue("UDT_MOTOR", nameof(VariableTypes.INT)));
        }

        [Fact]
        public void AGraphicObjectSourceWithoutDataSynchronizesAsUndefined()
        {
            // A binding saved without its source data gets an empty source, which stays unresolved.
            var source = new Bellero.DomainLayer.Models.Binding.GraphicObject.GraphicObjectBindingSource(null);

            source.Synchronize();

            Assert.Null(source.SourceObject);
            Assert.Equal(true, source.SourceValue["IsUndefined"]);
        }
    }
}
