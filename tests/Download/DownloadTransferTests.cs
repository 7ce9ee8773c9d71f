/*
 * Both tests create a build folder holding application/project.bin and register the domain
 * services with one Ethernet target of the panel model. They then set the transfer manager, open a
 * TransferService, and connect and update the panel in that order. The first test creates Panels
 * and expects success plus the file copied under the panel's application folder. The second test
 * deletes Panels and expects a failed connection and a file transfer failure. Both tests share the
 * UIServiceProvider collection, so xUnit does not run them in parallel with other tests of that
 * collection.
 */
namespace Bellero.Tests.Download
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading.Tasks;
    using Bellero.Modules.Download;
    using Domain.Core.Common;
    using Domain.Core.DownloadManagement;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;
    using TransferManagerInterface;
    using Xunit;
    using CommunicationInformation = Bellero.Modules.Download.CommunicationInformation;

    /// <summary>
    /// The download of a built project to a panel from the step where the download controller hands it to the
    /// transfer service (the view model and the controller before it need the WPF runtime). The stand-in transfer
    /// manager plays the panels in the folder the test configuration names (Panels).
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DownloadTransferTests
    {
        /// <summary>
        /// The same string serves as the target's Model and as the folder name under Panels where
        /// the file is expected.
        /// </summary>
        private const string Panel = "HMIDT551+HMIG5U22";

        private static string Panels => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Panels");

        private static string BuildProject()
        {
            string build = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(build, "application"));
            File.WriteAllText(Path.Combine(build, "application", "project.bin"), "screens");
            return build;
        }

        /// <summary>
        /// The services are registered, the target is added and the transfer manager is set before
        /// the TransferService is created from the same provider.
        /// </summary>
        private static async Task<TransferService> StartTransfer()
        {
            DomainServiceProvider.Instance.RegisterServices();
            var targets = (TargetService)DomainServiceProvider.Instance.GetService<ITargetService>();
            await targets.AddRangeAsync(new[] { new Target(new Dictionary<string, object> { ["Transfer.Type"] = TransferTypes.Ethernet }) { Model = Panel } }, null);
            TransferManagerInstanceProvider.TransferManager = new TransferManager();
            return new TransferService(DomainServiceProvider.Instance);
        }

        [Fact]
        public async Task TheBuiltProjectLandsOnThePanel()
        {
            Directory.CreateDirectory(Panels);
            string build = BuildProject();
            using (TransferService service = await StartTransfer())
            {
                // The connect status is asserted first, so a failed connect is reported on its own
                // before the update's result.
                CommunicationInformation connection = await service.ConnectHmiTarget(IPAddress.Loopback, Panel, build, "Zallanex");
                Assert.Equal(CommunicationReturnStatus.Success, connection.Status);
                Assert.Equal(CommunicationReturnStatus.Success, await service.UpdateHmiTarget(Panel, build, new List<ActionResponse>()));
            }

            Assert.Equal("screens", File.ReadAllText(Path.Combine(Panels, Panel, "application", "project.bin")));
        }

        [Fact]
        public async Task APanelThatDoesNotAnswerFailsTheDownload()
        {
            // Panels may be left over from the other test, so it is removed to make sure no panel
            // answers.
            if (Directory.Exists(Panels))
            {
                Directory.Delete(Panels, true);
            }

            string build = BuildProject();
            using (TransferService service = await StartTransfer())
            {
                CommunicationInformation connection = await service.ConnectHmiTarget(IPAddress.Loopback, Panel, build, "Zallanex");
                Assert.Equal(CommunicationReturnStatus.Failure, connection.Status);
                // With no panel, the update reports FileTransferFailure as a status rather than
                // throwing.
                Assert.Equal(CommunicationReturnStatus.FileTransferFailure, await service.UpdateHmiTarget(Panel, build, new List<ActionResponse>()));
            }
        }
    }
}
