/*
 * Tests the TEP format as an internal source link whose window, a form of type DisplayOutput, logs
 * the link's changes in a list box. The first test adds a group and a symbol, renames it and reads
 * the logged lines. The second publishes the link as L5X and then changes it again. Each test
 * removes its link from the manager in finally.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.Linq;
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class TextEventPublisherTests : SymbolSharingTestBase
    {
        [Fact]
        public void ChangesOfTheWatchedLinkAreWrittenInItsWindow()
        {
            ISymbolsLink Link = SymbolsSharingManager.CreatesInternalSourceLink("Plant", "TEP", "events.txt", new ConnectionParameterSettingList());
            // Takes the last open form whose type is named DisplayOutput, the one for the link
            // just created.
            Form Window = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "DisplayOutput");
            try
            {
                SymbolsGroup Group = new SymbolsGroup((IInternalSymbolsLink)Link, null, "G1", "Line");
                Symbol Counter = new Symbol((IInternalSymbolsLink)Link, Group, DataTypeKind.INT, "Counter");
                // The rename after creation produces the third line checked below.
                Counter.Name = "Pieces";

                ListBox Output = Window.Controls.OfType<ListBox>().Single();
                // Cuts each line up to its first space so the checks ignore that prefix. A line
                // without a space gives IndexOf -1, and Substring(0) then keeps the whole line.
                string[] Lines = Output.Items.Cast<string>().Select(l => l.Substring(l.IndexOf(' ') + 1)).ToArray();
                Assert.Contains("G1 SymbolsGroup Added (Line) in Root", Lines);
                Assert.Contains(Counter.ID + " Symbol Added (Counter) in G1:Line", Lines);
                // The rename is logged with the group's name before the new name: "Line.Pieces".
                Assert.Contains(Counter.ID + " Symbol Renamed (Line.Pieces) - ", Lines);
            }
            finally
            {
                // Removing the link keeps it out of LinkList for the next tests in the collection.
                SymbolsSharingManager.LinkList.Remove(Link);
            }
        }

        [Fact]
        public void AWatchedLinkPublishedAsAnotherFormatCanStillBeChanged()
        {
            ISymbolsLink Link = SymbolsSharingManager.CreatesInternalSourceLink("Plant", "TEP", "events.txt", new ConnectionParameterSettingList());
            try
            {
                new Symbol((IInternalSymbolsLink)Link, null, DataTypeKind.INT, "Counter");
                LinkFormat L5X = SymbolsSharingManager.ListOfSupportedFormat.GetByID("L5X");
                // The L5X target connection, with read-write access, writes into the base's
                // temporary folder.
                IConnectionTo Target = Link.GetVirginConnection(L5X, SymbolsFormatAccess.ReadWriteTarget);
                Target.IdentifierName = System.IO.Path.Combine(Folder, "plant.L5X");
                // Kept as the link's target: the publisher's module is let go and its window closed.
                Assert.True(Link.PublishAs(L5X, Target, true));

                // Changes after PublishAs have no asserts: the test passes as long as no exception
                // is thrown.
                Link.Name = "Plant 2";
                new Symbol((IInternalSymbolsLink)Link, null, DataTypeKind.BOOL, "Running");
            }
            finally
            {
                SymbolsSharingManager.LinkList.Remove(Link);
            }
        }
    }
}
