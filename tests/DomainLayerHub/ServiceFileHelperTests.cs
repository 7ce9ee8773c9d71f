using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer;
using Bellero.Utilities;
using Xunit;

namespace Bellero.Tests.DomainLayerHub
{
    /// <summary>
    /// The project service reads the brand's limits from the domain layer's embedded ApplicationMaxLimit.json and
    /// registers them only when there is a text; a resource the assembly does not hold reads as an empty text.
    /// </summary>
    public class ServiceFileHelperTests
    {
        private static readonly ServiceFileHelper Helper = new ServiceFileHelper(new CodecServiceFactory(new ReleaseBuildModeService()));

        [Fact]
        public void TheShippedLimitsAreFoundAndReadWithEveryLimitAboveZero()
        {
            // As ProjectService.RegisterServices reads them.
            var limits = Helper.GetResourceTextFile("ApplicationMaxLimit.json").ToJson<ApplicationLimits>();

            var counts = typeof(ApplicationLimits).GetProperties().Where(p => p.PropertyType == typeof(int)).ToList();
            Assert.Equal(22, counts.Count);
            Assert.All(counts, p => Assert.True((int)p.GetValue(limits) > 0, p.Name));
        }

        [Fact]
        public void AResourceTheAssemblyDoesNotHoldReadsAsAnEmptyText()
        {
            Assert.Equal(string.Empty, Helper.GetResourceTextFile("NoSuchResource.json"));
        }
    }
}
