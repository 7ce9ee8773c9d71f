/*
 * Lays out the project-management tab at a fixed size and checks the vertical stacking of its
 * button bar, splitter and error log.
 */
namespace Bellero.Tests.WinForms
{
    using System.Drawing;
    using System.Windows.Forms;
    using global::TortaTor;
    using Xunit;

    public class ProjectManagementTabContentTests
    {
        [Fact]
        public void TheErrorLogFillsOnlyTheAreaBelowTheButtonsAndTheSplitter()
        {
            using (ProjectManagementTabContent Content = new ProjectManagementTabContent())
            {
                Content.Size = new Size(798, 483);
                // Forces the docked children to take their positions now, without showing the
                // control.
                Content.PerformLayout();

                Control Buttons = Content.Controls["UIConfigurationManagement"];
                Control Splitter = Content.Controls["splitter1"];
                Control Log = Content.Controls["UIErrorLogInfo"];
                Assert.Equal(new[] { 0, Buttons.Bottom, Splitter.Bottom }, new[] { Buttons.Top, Splitter.Top, Log.Top });
                Assert.Equal(Content.ClientSize.Height, Log.Bottom);
            }
        }
    }
}
