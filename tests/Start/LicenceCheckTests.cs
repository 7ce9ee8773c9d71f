namespace Bellero.Tests.Start
{
    using Bellero.Main;
    using Bellero.Main.License;
    using Bellero.Shared;
    using Bellero.UI.Shared.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// The licence check at start runs against the licence server's stand-in, which refuses every licence.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LicenceCheckTests
    {
        [Fact]
        public void RefusedLicenceServerLeavesNoLicenceAndNoOptions()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var versionManager = new VersionManager { IsDownload = true, IsOpc = true, IsWebBrowser = true };
            UIServiceProvider.Instance.RegisterInstance<IVersionManager>(versionManager);

            using (var brickManager = new BrickManager())
            {
                Assert.Equal(LicenseState.None, brickManager.ValidateApplicationLicenseState());
            }

            Assert.False(versionManager.IsDownload);
            Assert.False(versionManager.IsOpc);
            Assert.False(versionManager.IsWebBrowser);
        }

        [Fact]
        public void ExpressLicenceAllowsOnlyItsDevices()
        {
            var versionManager = new VersionManager { ApplicationLicenseState = LicenseState.Ozon };
            var validator = new TargetLicenseValidator(versionManager);

            Assert.True(validator.IsValid("Aurora22"));
            Assert.False(validator.IsValid("Zenzai"));
            Assert.True(validator.IsExpress());
        }
    }
}
