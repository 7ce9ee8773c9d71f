namespace Bellero.Tests.WinForms
{
    using System.Linq;
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using SymbolsDisplay;
    using Xunit;

    public class SymbolsDisplayTests : WinFormsTestBase
    {
        [Fact]
        public void TheSymbolsTreeFilledFromASymbolFileShowsItsSymbols()
        {
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            Factory.Connection.IdentifierName = WriteSymbolFile();
            ISymbolsLink Link = Factory.CreatesTheLink(null, null);

            using (Form Host = new Form())
            {
                SymbolsTreeView Tree = new SymbolsTreeView();
                Host.Controls.Add(Tree);
                Tree.TheLink = Link;

                MainSymbolsNode Symbols = Tree.Nodes.OfType<MainSymbolsNode>().Single();
                string[] Shown = Symbols.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t).ToArray();
                Assert.Equal(new[] { "Counter", "Running" }, Shown);
                Assert.All(Symbols.Nodes.Cast<TreeNode>(), n => Assert.IsType<Symbol>(n.Tag));
            }
        }

        [Fact]
        public void TheSymbolsViewerWindowHoldsItsTree()
        {
            using (ASymbolsDisplay Display = new ASymbolsDisplay())
            {
                Assert.Single(Display.Controls.Find("LinkContent", true));
            }
        }
    }
}
