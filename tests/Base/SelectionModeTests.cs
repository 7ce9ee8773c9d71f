/*
 * Checks HostContainerHelper's two selection-mode decisions. Repeated clicks step Single to
 * HigherArea to HigherAreaOnly and then stay there. DecideCurrentSelectionMode returns Single
 * whenever either flag is set.
 */
using Bellero.SharedInterfaces.Defines;
using BRASANO.MiviTia.Helpers;
using Xunit;

namespace Bellero.Tests.Base
{
    /// <summary>
    /// Clicking the same placed object again widens its selection frame; a new object or a multiple selection starts over.
    /// </summary>
    public class SelectionModeTests
    {
        [Fact]
        public void RepeatedClicksWidenTheFrameAndStopAtHigherAreaOnly()
        {
            var mode = ObjectSelectionMode.Single;
            mode = HostContainerHelper.DecideGraphicObjectSelectionMode(mode);
            Assert.Equal(ObjectSelectionMode.HigherArea, mode);
            mode = HostContainerHelper.DecideGraphicObjectSelectionMode(mode);
            Assert.Equal(ObjectSelectionMode.HigherAreaOnly, mode);
            // HigherAreaOnly is the last step, so a third click returns HigherAreaOnly again.
            Assert.Equal(ObjectSelectionMode.HigherAreaOnly, HostContainerHelper.DecideGraphicObjectSelectionMode(mode));
        }

        [Fact]
        public void NewOrMultipleSelectionRestartsAtSingle()
        {
            // Either flag alone is enough to give Single, whatever mode comes in.
            Assert.Equal(ObjectSelectionMode.Single, HostContainerHelper.DecideCurrentSelectionMode(ObjectSelectionMode.HigherAreaOnly, true, false));
            Assert.Equal(ObjectSelectionMode.Single, HostContainerHelper.DecideCurrentSelectionMode(ObjectSelectionMode.HigherArea, false, true));
            // With both flags false, this decision differs from the click step: HigherAreaOnly
            // comes back as HigherArea.
            Assert.Equal(ObjectSelectionMode.HigherArea, HostContainerHelper.DecideCurrentSelectionMode(ObjectSelectionMode.HigherAreaOnly, false, false));
        }
    }
}
