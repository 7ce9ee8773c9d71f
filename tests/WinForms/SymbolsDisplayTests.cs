namespace Bellero.Tests.WinForms
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using SymbolsDisplay;
    using SymbolsDisplay.SpecificControls;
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

        [Fact]
        public void AnArrayTypeShownInTheInfoPanelThatBecomesAStructureIsShownAsAStructure()
        {
            SymbolsLink Link = new SymbolsLink(null, null);
            ArrayDataType Table = new ArrayDataType(Link, null, "AR1", "Table");
            new ArrayDimension(Table, 0, 3);

            using (Form Host = new Form())
            {
                InfoPanel Panel = new InfoPanel();
                Host.Controls.Add(Panel);
                Host.Show();
                Panel.InformationToView = Table;
                Assert.IsType<ArrayDataTypeInfo>(Panel.Controls.Cast<Control>().Single());

                Table.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Structure);

                Assert.IsType<StructureDataTypeInfo>(Panel.Controls.Cast<Control>().Single());
            }
        }

        [Fact]
        public void InsertBeforeOnAFieldPutsTheNewFieldBeforeIt()
        {
            SymbolsLink Link = new SymbolsLink(null, null);
            StructureDataType Motor = new StructureDataType(Link, null, "ST1", "Motor");
            new Field(Motor.Fields, null, "Speed");
            new Field(Motor.Fields, null, "Torque");

            using (Form Host = new Form())
            {
                TreeView Tree = new TreeView();
                Host.Controls.Add(Tree);
                Host.Show();
                StructureDataTypeNode Node = new StructureDataTypeNode(Tree.Nodes.Add("Types"), Motor, false, false);
                FieldNode Torque = Node.Nodes.OfType<FieldNode>().Single(n => n.AttachedToField.Name == "Torque");

                Torque.ContextMenuStrip.Show();
                Torque.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Insert Before").PerformClick();
                Torque.ContextMenuStrip.Close();

                string[] Expected = { "Speed", "NewField1", "Torque" };
                Assert.Equal(Expected, Motor.Fields.Cast<Field>().Select(f => f.Name));
                Assert.Equal(new uint[] { 0, 1, 2 }, Motor.Fields.Cast<Field>().Select(f => f.FieldOrder));
                Assert.Equal(Expected, Node.Nodes.OfType<FieldNode>().Select(n => n.AttachedToField.Name));
            }
        }

        [Fact]
        public void TheEnumerationListShowsOnlyTheValuesOfTheEnumerationLastGiven()
        {
            SymbolsLink Link = new SymbolsLink(null, null);
            EnumerationDataType Colors = new EnumerationDataType(Link, null, "E1", "Colors");
            Colors.Values.Add(new ValueOfEnumerationDataType("Red", 1));
            Colors.Values.Add(new ValueOfEnumerationDataType("Green", 2));
            EnumerationDataType States = new EnumerationDataType(Link, null, "E2", "States");
            States.Values.Add(new ValueOfEnumerationDataType("Open", 1));

            using (EnumerationDataTypeList List = new EnumerationDataTypeList())
            {
                List.EnumerationDataType = Colors;
                List.EnumerationDataType = States;

                Assert.Equal(new[] { "Open:1" }, List.Items.Cast<object>().Select(i => i.ToString()));
            }
        }

        [Fact]
        public void AnAccessSelectorToldItHasNoLocalAccessShowsASquareDollarLabel()
        {
            using (AccessModeSelector Selector = new AccessModeSelector())
            {
                Selector.Size = new Size(131, 20);
                Selector.LocalAccessIndicator = false;

                Control Dollar = Selector.Controls["$"];
                Assert.NotNull(Dollar);
                Assert.Equal(20, Dollar.Width);
            }
        }
    }
}
