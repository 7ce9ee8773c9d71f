using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer;
using Xunit;

namespace Bellero.Tests.DomainLayerHub
{
    /// <summary>
    /// The project service reads the brand's limits from the domain layer's embedded ApplicationMaxLimit.json and
    /// registers them only when there is a text; the first commit holds no such resource, so the domain layer starts
    /// without limits instead of failing.
    /// </summary>
    public class ServiceFileHelperTests
    {
        [Fact]
        public void AResourceTheAssemblyDoesNotHoldReadsAsAnEmptyText()
        {
            var helper = new ServiceFileHelper(new CodecServiceFactory(new ReleaseBuildModeService()));

            Assert.Equal(string.Empty, helper.GetResourceTextFile("ApplicationMaxLimit.json"));
        }
    }
}
