/*
 * Checks that a refused update check still counts as a success, and checks the limits the data
 * collector's profile puts on stored values. Each test instance gets its own temporary folder,
 * named with a fresh GUID. Dispose, which xUnit calls after each test, deletes that folder, so
 * runs never see one another's files.
 */
namespace Bellero.Tests.SoftwareUpdate
{
    using System;
    using System.IO;
    using JaldeMex.SesuBrick;
    using JaldeMex.SesuDataCollectorBrick;
    using JaldeMex.SoftwareUpdate;
    using Xunit;

    public class UpdateCheckTests : IDisposable
    {
        private readonly string _storage = Path.Combine(Path.GetTempPath(), "UpdateCheckTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The update check test never touches the folder, so it may not exist when Dispose
            // runs.
            if (Directory.Exists(_storage))
            {
                Directory.Delete(_storage, true);
            }
        }

        [Fact]
        public void TheRefusingServerGivesASuccessfulCheckWithoutUpdates()
        {
            // A refused check is expected to be reported as Success both in the return value and
            // in LastCheckForUpdatesResult, with no updates listed and none marked critical.
            var result = UpdateManager.CheckForUpdates();

            Assert.Equal(CheckForUpdatesResult.Success, result);
            Assert.Equal(CheckForUpdatesResult.Success, UpdateManager.LastCheckForUpdatesResult);
            Assert.Empty(UpdateManager.AvailableUpdates);
            Assert.False(UpdateManager.HasCriticalUpdates);
        }

        [Fact]
        public void ProfileValuesAreCutToTheMaximumAndEmptyOnesMarked()
        {
            var collector = new SesuDataCollector(new DirectoryInfo(_storage), Constants.ProductCodeSesu, "1.0.0");

            // 2500 characters go in, and the stored value must come back exactly
            // MaxProfileDataValueLength long. An empty value comes back as the marker "#empty".
            collector.Profile.CreateProfileData("GeneralData", "Long", new string('x', 2500));
            collector.Profile.CreateProfileData("GeneralData", "Empty", "");

            Assert.Equal(SesuDataCollectorProfile.MaxProfileDataValueLength, collector.Profile.GetProfileDataValue("GeneralData", "Long").Length);
            Assert.Equal("#empty", collector.Profile.GetProfileDataValue("GeneralData", "Empty"));
            // A group name of 51 characters is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => collector.Profile.CreateProfileData(new string('g', 51), "Name", "value"));
        }
    }
}
