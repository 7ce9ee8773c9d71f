using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Target;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class TargetValidatorTests
    {
        [Fact]
        public void AValidSubnetMaskClearsTheInvalidMaskMessage()
        {
            // A valid mask clears both mask messages, so an invalid-mask message from an earlier entry goes away.
            var validate = TargetValidator.GetValidationFunction("ValidateEthernet1.IPv4SubnetMask");

            var results = validate("255.255.255.0", new Dictionary<string, object>()).ToList();

            Assert.Contains(results, r => r.ErrorMessageKey == "ERROR_INVALID_SubnetMask_IPADDRESS" && r.Level == ErrorLevels.Success);
        }
    }
}
