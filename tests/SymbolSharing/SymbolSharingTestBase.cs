/*
 * Base for tests that need a module folder. The constructor makes a unique temporary folder,
 * writes the formats file naming five formats, and points the manager's static ModuleFolder at it.
 * WriteFile puts source files in that folder, and CreateLink builds a link through a fresh link
 * factory. Dispose sets ModuleFolder back to null and deletes the folder.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System;
    using System.IO;
    using JaldeMex.SymbolSharing;
    using Xunit;

    /// <summary>A temporary module folder with a formats file naming the formats under test.</summary>
    public abstract class SymbolSharingTestBase : IDisposable
    {
        protected readonly string Folder;

        protected SymbolSharingTestBase()
        {
            // The "N" format gives 32 hex digits without hyphens, so each test instance gets its
            // own folder.
            Folder = Path.Combine(Path.GetTempPath(), "symtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // Written under the name the manager expects. Each Format maps an ID to the assembly
            // and type of its module and to an access kind.
            File.WriteAllText(Path.Combine(Folder, SymbolsSharingManager.FormatsFileName),
                "<Formats>" +
                "<Format ID='PD3' Name='PacDrive 3' Assembly='JaldeMex.SymbolSharing.PacDrive3Format' Type='JaldeMex.SymbolSharing.PacDrive3Format.Module' Access='ReadSource' />" +
                "<Format ID='PD' Name='PacDrive' Assembly='JaldeMex.SymbolSharing.EVBERENPacDrive' Type='JaldeMex.SymbolSharing.EVBERENPacDrive.Module' Access='ReadSource' />" +
                "<Format ID='SOM' Name='SoMachine' Manufacturer='JaldeMex' Assembly='JaldeMex.SymbolSharing.SoMachineFormat' Type='JaldeMex.SymbolSharing.SoMachineFormat.Module' Access='ReadSource'>" +
                "<Parameters><Tool Alias='4' /><Compatibility MinVersion='30503' MaxVersion='99999999' /></Parameters></Format>" +
                "<Format ID='TEP' Name='Text event publisher' Assembly='JaldeMex.SymbolSharing.TextEventPublisher' Type='JaldeMex.SymbolSharing.TextEventPublisher.Module' Access='ReadTarget' />" +
                "<Format ID='L5X' Name='L5X' Manufacturer='Rockwell' Assembly='JaldeMex.SymbolSharing.L5XFormat' Type='JaldeMex.SymbolSharing.L5XFormat.Module' Access='ReadWriteTarget' />" +
                "</Formats>");
            // Set only after the formats file exists in the folder.
            SymbolsSharingManager.ModuleFolder = Folder;
        }

        protected string WriteFile(string Name, string Content)
        {
            string FileName = Path.Combine(Folder, Name);
            File.WriteAllText(FileName, Content);
            return FileName;
        }

        /// <summary>Selects the format, points its connection at the file and creates the link.</summary>
        protected ISymbolsLink CreateLink(string FormatID, string FileName, out bool Ready)
        {
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory();
            // Fails the test at once if the ID is not listed in the formats file.
            Assert.True(Factory.SelectLinkFormat(FormatID));
            Factory.Connection.IdentifierName = FileName;
            // Read before CreatesTheLink, so Ready reflects the factory's check of the
            // connection's file, not the link's content.
            Ready = Factory.ReadyToAccessSymbols;
            return Factory.CreatesTheLink(null, null);
        }

        public void Dispose()
        {
            // Reset before deleting, so a failed delete still leaves no setting pointing at the
            // folder.
            SymbolsSharingManager.ModuleFolder = null;
            // Only IOException is swallowed; any other failure to delete fails the test run.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
