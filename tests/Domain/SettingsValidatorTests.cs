using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.UserManagement;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class SettingsValidatorTests
    {
        [Fact]
        public void ValueNotCheckedReportsBothKeysAsCleared()
        {
            // Without the settings object no range check runs; the two keys come back at the level
            // that ModelBase takes as resolved, so an earlier format or range error goes away.
            var validate = SettingsValidator.GetValidationFunction(SettingsValidator.GetFullPropertyName("AutoLogoutNavigationID"));

            var results = validate(500, new Dictionary<string, object>()).ToList();

            Assert.Equal(new[] { "ERROR_MESSAGE_INVALID_FORMAT", "ERROR_MESSAGE_RANGE" }, results.Select(r => r.ErrorMessageKey).OrderBy(k => k));
            Assert.All(results, r => Assert.Equal(ErrorLevels.NoError, r.Level));
        }
    }
}
