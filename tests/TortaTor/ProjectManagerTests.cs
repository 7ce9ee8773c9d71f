// The symbol-sharing engine keeps its links and its module folder in static state: the tests
// that use it must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Bellero.Tests.TortaTor
{
    using System;
    using System.IO;
    using System.Linq;
    using JaldeMex.SymbolSharing;
    using global::TortaTor;
    using Xunit;

    /// <summary>
    /// Each test gets its own temporary module folder that holds a formats file with one L5X format
    /// and the definitions file that format names. The constructor points the engine's static
    /// ModuleFolder at this folder, and Dispose resets it together with the project manager's
    /// editors and the engine's link event fields.
    /// </summary>
    public class ProjectManagerTests : IDisposable
    {
        private readonly string Folder;

        public ProjectManagerTests()
        {
            // A new GUID for each test means a test never sees files that an earlier test left
            // behind.
            Folder = Path.Combine(Path.GetTempPath(), "tortator_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The formats file declares format EM060 and refers its version-18 definitions to
            // RSLogix5000Definitions.xml, which is copied into the same folder next.
            File.WriteAllText(Path.Combine(Folder, SymbolsSharingManager.FormatsFileName),
                "<Formats><Format ID='EM060' Name='Rockwell L5X' Manufacturer='Rockwell' Extension='*.L5X' " +
                "Assembly='JaldeMex.SymbolSharing.L5XFormat' Type='JaldeMex.SymbolSharing.L5XFormat.Module' Access='Any'>" +
                "<Parameters><IncludesDefinition ForVersion='18' File='RSLogix5000Definitions.xml' /></Parameters></Format></Formats>");
            // The L5X definitions the editor ships with.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RSLogix5000Definitions.xml"), Path.Combine(Folder, "RSLogix5000Definitions.xml"));
            SymbolsSharingManager.ModuleFolder = Folder;
        }

        /// <summary>A small L5X source, written by publishing a link of the application's own.</summary>
        private string WriteL5XSource()
        {
            // Publishes an internal link with two user-edited symbols to a read-write L5X target,
            // which writes line.L5X. The link is then taken out of LinkList, so that later only
            // the links the tests create are present, as the Single lookups expect.
            ISymbolsLink Source = SymbolsSharingManager.CreatesInternalSourceLink("Line");
            new Symbol((IInternalSymbolsLink)Source, null, "S1", DataTypeKind.INT, "Counter").Origin = OriginType.UserEditor;
            new Symbol((IInternalSymbolsLink)Source, null, "S2", DataTypeKind.BOOL, "Running").Origin = OriginType.UserEditor;
            LinkFormat L5X = SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM060");
            IConnectionTo Target = Source.GetVirginConnection(L5X, SymbolsFormatAccess.ReadWriteTarget);
            Target.IdentifierName = Path.Combine(Folder, "line.L5X");
            // If the publish fails, the link's data errors become the assertion's message.
            Assert.True(Source.PublishAs(L5X, Target, true), string.Join("; ", Source.DataErrors));
            SymbolsSharingManager.LinkList.Remove(Source);
            return Target.IdentifierName;
        }

        [Fact]
        public void ALinkAddedToAProjectIsThereWhenTheSavedProjectIsOpenedAgain()
        {
            string SourceFile = WriteL5XSource();
            string ProjectFile = Path.Combine(Folder, "plant.SSEConf");
            // The instance is created only through its constructor, and every later call is
            // static; Dispose detaches the static link events the project manager listens to.
            new ProjectManager();
            ProjectManager.NewProject();
            SymbolsSharingManager.SaveSharingContent(ProjectFile);
            // An empty project is saved and opened first so that ProjectManager has a file.
            // Reopening that same file later finds the link, which shows SaveProject wrote to it.
            ProjectManager.OpenProject(ProjectFile);

            // The link is added as the link creation page does it: a format, a file, then the link.
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            Factory.Connection.IdentifierName = SourceFile;
            Assert.True(Factory.ReadyToAccessSymbols);
            ISymbolsLink Added = Factory.CreatesTheLink(null, null);
            Added.Name = "Line 1";
            // Adding the link makes the project savable and gives it one editor.
            Assert.True(ProjectManager.CanSaveProject);
            Assert.Single(ProjectManager.Editors);

            ProjectManager.SaveProject();
            // NewProject empties the engine's link list, so the reopen below must bring the link
            // back from the file and not from memory.
            ProjectManager.NewProject();
            Assert.Equal(0, SymbolsSharingManager.LinkList.Count);
            ProjectManager.OpenProject(ProjectFile);

            ISymbolsLink Opened = SymbolsSharingManager.LinkList.Cast<ISymbolsLink>().Single();
            Assert.Equal("Line 1", Opened.Name);
            Assert.Equal(SourceFile, Opened.Connection.IdentifierName);
            Assert.Equal(new[] { "Counter", "Running" }, Opened.Symbols.AllSymbols().Select(s => s.Name).OrderBy(n => n));
            // A project that has just been opened has nothing to save.
            Assert.False(ProjectManager.CanSaveProject);
        }

        [Fact]
        public void RemovingTheLastLinkOfASavedProjectLeavesTheRemovalToBeSaved()
        {
            string SourceFile = WriteL5XSource();
            string ProjectFile = Path.Combine(Folder, "plant.SSEConf");
            new ProjectManager();
            ProjectManager.NewProject();
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            Factory.Connection.IdentifierName = SourceFile;
            Factory.CreatesTheLink(null, null);
            SymbolsSharingManager.SaveSharingContent(ProjectFile);
            ProjectManager.OpenProject(ProjectFile);

            // Removing the only link of a project just opened from disk is a change of its own
            // that still needs saving.
            SymbolsSharingManager.LinkList.Remove(SymbolsSharingManager.LinkList.Cast<ISymbolsLink>().Single());

            Assert.True(ProjectManager.NeedToSaveProject);
            Assert.True(ProjectManager.CanSaveProject);
        }

        public void Dispose()
        {
            // Editors is null when no project manager was set up, and then Close and ClearEditors
            // are skipped.
            if (ProjectManager.Editors != null)
            {
                ProjectManager.Close();
                ProjectManager.ClearEditors();
            }
            // The editor's ProjectManager listens to the engine's static link events for as long as the
            // program runs: drop it here, so that links of later tests get no editor page.
            foreach (string Name in new[] { "OnLinkAdded", "OnLinkRemoved" })
                typeof(SymbolsSharingManager).GetField(Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            // Cleared so that nothing refers to the folder being deleted and the next test's
            // constructor sets its own folder.
            SymbolsSharingManager.ModuleFolder = null;
            // An IOException while deleting the folder is ignored, so the teardown does not throw
            // over leftover files.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
