/*
 * Checks the length boundary of the operation-logging validator for DestinationFolder. The
 * function looked up by property name yields a single identifier per call: an Error level with the
 * range key at 513 characters, and Success at 512.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Alarm;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class OperationLoggingValidatorsTests
    {
        [Fact]
        public void DestinationFolderLongerThan512IsARangeError()
        {
            var validate = OperationLoggingValidators.GetValidationFunction("DestinationFolder");

            var tooLong = validate(new string('a', 513), new Dictionary<string, object>()).ToList();
            var longest = validate(new string('a', 512), new Dictionary<string, object>()).ToList();

            Assert.Equal(ErrorLevels.Error, Assert.Single(tooLong).Level);
            Assert.Equal("ERROR_MESSAGE_RANGE", tooLong[0].ErrorMessageKey);
            Assert.Equal(ErrorLevels.Success, Assert.Single(longest).Level);
        }
    }
}
