/*
 * Round-trips the manager's sharing content. A PD link set to AUTOMATIC update is saved to a
 * project file, and the manager is cleared and then restored from that file. The restored link
 * must come back with its name, source file, update mode, CONNECTED state and symbols read again
 * from the table.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.IO;
    using System.Linq;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class SharingContentTests : SymbolSharingTestBase
    {
        [Fact]
        public void ARestoredProjectGivesBackItsLinksReadFromTheirSources()
        {
            string Table = WriteFile("Line1.sym",
                "<CoDeSysSymbolTable><SymbolHeader><ProjectId>4711</ProjectId></SymbolHeader><SymbolTypeList>" +
                "<TypeSimple TypeId='1'>INT</TypeSimple></SymbolTypeList>" +
                "<SymbolVarList><Var Type='1' Access='98'>.Counter</Var></SymbolVarList></CoDeSysSymbolTable>");
            // Clearing first makes this link the only one saved; Assert.Single below relies on it.
            SymbolsSharingManager.Clear();
            bool Ready;
            ISymbolsLink Link = CreateLink("PD", Table, out Ready);
            Link.UpdateMode = SymbolsLinkUpdateMode.AUTOMATIC;
            string Project = Path.Combine(Folder, "plant.SSEConf");

            SymbolsSharingManager.SaveSharingContent(Project);
            // Empties the link list so that any link found after the restore can only come from
            // the project file.
            SymbolsSharingManager.Clear();
            Assert.Equal(0, SymbolsSharingManager.LinkList.Count);
            SymbolsSharingManager.RestoreSharingContentAndCheck(Project);

            ISymbolsLink Restored = Assert.Single(SymbolsSharingManager.LinkList.Cast<ISymbolsLink>());
            Assert.Equal("Line1", Restored.Name);
            Assert.Equal(Table, Restored.Connection.IdentifierName);
            Assert.Equal(SymbolsLinkUpdateMode.AUTOMATIC, Restored.UpdateMode);
            Assert.Equal(SymbolsLinkState.CONNECTED, Restored.State);
            Assert.NotNull(Restored.Symbols.GetByName("Counter"));
            // Clears again so the restored link is not left for the next tests in the collection.
            SymbolsSharingManager.Clear();
        }
    }
}
