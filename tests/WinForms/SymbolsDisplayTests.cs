/*
 * Tests the symbol-display controls against symbol links that are either read from an L5X file
 * through the EM060 format the base class registers, or built in memory with new SymbolsLink(null,
 * null). Each control is placed on a host Form. Some tests show that form because they focus,
 * select or open menus. Each test first assigns the model to the control (a link, type, range list
 * or comment), then changes the model or the control and asserts what the control shows. The base
 * class clears the engine's link list before each test and removes the temp folder afterwards.
 */
namespace Bellero.Tests.WinForms
{
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using JaldeMex;
    using JaldeMex.SymbolSharing;
    using SymbolsDisplay;
    using SymbolsDisplay.SpecificControls;
    using Xunit;

    public class SymbolsDisplayTests : WinFormsTestBase
    {
        [Fact]
        public void TheSymbolsTreeFilledFromASymbolFileShowsItsSymbols()
        {
            // A factory for a subscriber link; SelectLinkFormat must find EM060 among the formats
            // the base class wrote.
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            // The connection's identifier is the file path, and it is set before CreatesTheLink so
            // the link is made from that file's tags.
            Factory.Connection.IdentifierName = WriteSymbolFile();
            ISymbolsLink Link = Factory.CreatesTheLink(null, null);

            using (Form Host = new Form())
            {
                SymbolsTreeView Tree = new SymbolsTreeView();
                Host.Controls.Add(Tree);
                // Assigning the link is what fills the tree, so the nodes are read straight after.
                Tree.TheLink = Link;

                MainSymbolsNode Symbols = Tree.Nodes.OfType<MainSymbolsNode>().Single();
                // Sorted so the check does not depend on the order the tree adds symbols in.
                string[] Shown = Symbols.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t).ToArray();
                Assert.Equal(new[] { "Counter", "Running" }, Shown);
                // Each symbol node carries its Symbol in Tag.
                Assert.All(Symbols.Nodes.Cast<TreeNode>(), n => Assert.IsType<Symbol>(n.Tag));
            }
        }

        [Fact]
        public void ASymbolAddedWithAutoSelectOffLeavesTheSelectionAlone()
        {
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            Factory.Connection.IdentifierName = WriteSymbolFile();
            ISymbolsLink Link = Factory.CreatesTheLink(null, null);

            using (Form Host = new Form())
            {
                SymbolsTreeView Tree = new SymbolsTreeView();
                Host.Controls.Add(Tree);
                Host.Show();
                Tree.TheLink = Link;
                // Set after the link is given, so only the addition below runs with auto-select
                // off.
                Tree.AutoSelectOnAddElement = false;
                TreeNode Counter = Tree.Nodes.OfType<MainSymbolsNode>().Single().Nodes.Cast<TreeNode>().Single(n => n.Text == "Counter");
                Tree.SelectedNode = Counter;

                // The result is discarded: the test counts on the constructor placing the new
                // symbol in Link, which is the addition the tree sees.
                new Symbol(Link, null, DataTypeKind.INT);

                // Same instance, so the selection did not move to the new symbol's node.
                Assert.Same(Counter, Tree.SelectedNode);
            }
        }

        [Fact]
        public void TheSymbolsViewerWindowHoldsItsTree()
        {
            using (ASymbolsDisplay Display = new ASymbolsDisplay())
            {
                // Find searches all nested children; Single means exactly one control named
                // LinkContent exists inside the window.
                Assert.Single(Display.Controls.Find("LinkContent", true));
            }
        }

        [Fact]
        public void AnArrayTypeShownInTheInfoPanelThatBecomesAStructureIsShownAsAStructure()
        {
            SymbolsLink Link = new SymbolsLink(null, null);
            ArrayDataType Table = new ArrayDataType(Link, null, "AR1", "Table");
            // The constructed dimension is not kept; it is added to Table.
            new ArrayDimension(Table, 0, 3);

            using (Form Host = new Form())
            {
                InfoPanel Panel = new InfoPanel();
                Host.Controls.Add(Panel);
                Host.Show();
                Panel.InformationToView = Table;
                // The panel holds one child, the view for an array type.
                Assert.IsType<ArrayDataTypeInfo>(Panel.Controls.Cast<Control>().Single());

                // The type's kind changes in place, and InformationToView is not assigned again;
                // the same panel must swap its child to the structure view.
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
                // The node is hung under a "Types" root of a plain TreeView, and its field nodes
                // come from Motor's two fields.
                StructureDataTypeNode Node = new StructureDataTypeNode(Tree.Nodes.Add("Types"), Motor, false, false);
                FieldNode Torque = Node.Nodes.OfType<FieldNode>().Single(n => n.AttachedToField.Name == "Torque");

                // The context menu is shown before the item is clicked and closed afterwards.
                Torque.ContextMenuStrip.Show();
                Torque.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Insert Before").PerformClick();
                Torque.ContextMenuStrip.Close();

                // The inserted field takes the name NewField1 and lands between Speed and Torque.
                string[] Expected = { "Speed", "NewField1", "Torque" };
                Assert.Equal(Expected, Motor.Fields.Cast<Field>().Select(f => f.Name));
                // Field orders are renumbered, so Torque moves from 1 to 2.
                Assert.Equal(new uint[] { 0, 1, 2 }, Motor.Fields.Cast<Field>().Select(f => f.FieldOrder));
                // The node's children follow the model in the same order.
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
                // A second assignment replaces the list: appending would leave Red, Green and
                // Open, three items in all.
                List.EnumerationDataType = States;

                // Each item's text is the value's name and number joined by a colon, as in
                // "Open:1".
                Assert.Equal(new[] { "Open:1" }, List.Items.Cast<object>().Select(i => i.ToString()));
            }
        }

        [Fact]
        public void AnAccessSelectorToldItHasNoLocalAccessShowsASquareDollarLabel()
        {
            using (AccessModeSelector Selector = new AccessModeSelector())
            {
                Selector.Size = new Size(131, 20);
                // Setting the indicator to false is what creates or shows the control named "$".
                Selector.LocalAccessIndicator = false;

                Control Dollar = Selector.Controls["$"];
                Assert.NotNull(Dollar);
                // The label is 20 wide, the same as the selector's height set above, so it is
                // square.
                Assert.Equal(20, Dollar.Width);
            }
        }

        [Fact]
        public void ASymbolGivenAnotherStructureShowsOnlyTheFieldsOfTheNewOne()
        {
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            // The identifier is chosen before the file is written; this test writes its own file
            // because it needs two structure types.
            Factory.Connection.IdentifierName = Path.Combine(Folder, "plant.L5X");
            // Motor has two members, Speed and Power, and Pump has three. Tag M1 is a Motor and P1
            // is a Pump.
            File.WriteAllText(Factory.Connection.IdentifierName,
                "<?xml version='1.0' encoding='UTF-8' standalone='yes'?>" +
                "<RSLogix5000Content SchemaRevision='1.0' SoftwareRevision='18.00' TargetName='Plant' TargetType='Controller'>" +
                "<Controller><DataTypes>" +
                "<DataType Name='Motor' Family='NoFamily' Class='User'><Members>" +
                "<Member Name='Speed' DataType='INT' Dimension='0' Radix='Decimal' Hidden='false' ExternalAccess='Read/Write' />" +
                "<Member Name='Power' DataType='REAL' Dimension='0' Radix='Float' Hidden='false' ExternalAccess='Read/Write' />" +
                "</Members></DataType>" +
                "<DataType Name='Pump' Family='NoFamily' Class='User'><Members>" +
                "<Member Name='Flow' DataType='REAL' Dimension='0' Radix='Float' Hidden='false' ExternalAccess='Read/Write' />" +
                "<Member Name='Pressure' DataType='REAL' Dimension='0' Radix='Float' Hidden='false' ExternalAccess='Read/Write' />" +
                "<Member Name='Running' DataType='BOOL' Dimension='0' Radix='Decimal' Hidden='false' ExternalAccess='Read/Write' />" +
                "</Members></DataType>" +
                "</DataTypes><Tags>" +
                "<Tag Name='M1' TagType='Base' DataType='Motor' ExternalAccess='Read/Write' />" +
                "<Tag Name='P1' TagType='Base' DataType='Pump' ExternalAccess='Read/Write' />" +
                "</Tags></Controller></RSLogix5000Content>");
            ISymbolsLink Link = Factory.CreatesTheLink(null, null);
            Symbol M1 = (Symbol)Link.Symbols.GetByName("M1");
            Symbol P1 = (Symbol)Link.Symbols.GetByName("P1");

            using (Form Host = new Form())
            {
                SymbolsTreeView Tree = new SymbolsTreeView();
                Host.Controls.Add(Tree);
                Tree.TheLink = Link;
                SymbolNode Node = Tree.Nodes.OfType<MainSymbolsNode>().Single().Nodes.OfType<SymbolNode>().Single(n => n.Tag == M1);

                // M1 now shares Pump's type object. Its node must drop Speed and Power and rebuild
                // from Pump's members.
                M1.AttachedType = P1.AttachedType;

                // Not sorted, unlike the first test: the fields must appear in the member order of
                // Pump in the file.
                Assert.Equal(new[] { "Flow", "Pressure", "Running" }, Node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            }
        }

        [Fact]
        public void TheBaseTypeBoxOfAnEnumerationShowsItsKind()
        {
            using (Form Host = new Form())
            {
                BasicDataTypeComboBox Box = new BasicDataTypeComboBox();
                Host.Controls.Add(Box);

                // The inner combo box's selected item is the kind's name as text, not the enum
                // value.
                Box.Kind = DataTypeKind.INT;

                Assert.Equal(DataTypeKind.INT.ToString(), Box.Controls.OfType<SEComboBox>().Single().SelectedItem);
            }
        }

        [Fact]
        public void TheBaseTypeBoxTakesAKindThatItDoesNotList()
        {
            using (Form Host = new Form())
            {
                BasicDataTypeComboBox Box = new BasicDataTypeComboBox();
                Host.Controls.Add(Box);

                // BYTE is not among the listed kinds.
                Box.Kind = DataTypeKind.BYTE;

                Assert.Equal(DataTypeKind.BYTE, Box.Kind);
                // Kind still returns BYTE while the inner box has no selection (-1), so the kind
                // is kept apart from the box's selection.
                Assert.Equal(-1, Box.Controls.OfType<SEComboBox>().Single().SelectedIndex);
            }
        }

        [Fact]
        public void ANewBaseTypeBoxGivesTheKindItShows()
        {
            using (Form Host = new Form())
            {
                BasicDataTypeComboBox Box = new BasicDataTypeComboBox();
                Host.Controls.Add(Box);

                // No kind is assigned, so this checks that the default Kind and the box's default
                // selection agree, whatever they are.
                Assert.Equal(Box.Controls.OfType<SEComboBox>().Single().SelectedItem, Box.Kind.ToString());
            }
        }

        [Fact]
        public void TheCommentEditorShowsTheCommentItIsGiven()
        {
            MultiLanguageString Comment = new MultiLanguageString();
            Comment.SetString("Speed of the conveyor", "en");
            using (Form Host = new Form())
            {
                CommentEditor Editor = new CommentEditor();
                Host.Controls.Add(Editor);

                // The comment holds text only under "en", and the editor is given no language, yet
                // it shows that text.
                Editor.Comment = Comment;

                Assert.Equal("Speed of the conveyor", Find<SETextBox>(Editor, "UICommentText").Text);
            }
        }

        [Fact]
        public void AnEditedStringLengthIsReported()
        {
            using (Form Host = new Form())
            {
                BitDefinitionOrLengthEditor Editor = new BitDefinitionOrLengthEditor();
                // A second control to move focus to, since the length is reported when the length
                // box loses focus.
                TextBox Other = new TextBox();
                Host.Controls.Add(Editor);
                Host.Controls.Add(Other);
                // Length and kind are set before the handler is attached, so these setup steps are
                // not counted; Reported starts at 0, so 32 can only come from the event.
                Editor.StringLength = 80;
                Editor.DataTypeKind = DataTypeKind.STRING;
                int Reported = 0;
                Editor.OnStringLengthChanged += (s, e) => Reported = Editor.StringLength;
                // The form is shown so the focus calls below can take effect; hidden controls
                // cannot take focus.
                Host.Show();

                SETextBox Length = Editor.Controls.OfType<SETextBox>().Single();
                Length.Focus();
                Length.Text = "32";
                // Set by hand, as typing would, since setting Text from code is not a user edit.
                Length.Modified = true;
                Other.Focus();

                Assert.Equal(32, Reported);
            }
        }

        [Fact]
        public void ADeletedAllowedValueLeavesTheList()
        {
            LinkFactory Factory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, FormatVisibility.HOST_APPLICATION);
            Assert.True(Factory.SelectLinkFormat("EM060"));
            Factory.Connection.IdentifierName = WriteSymbolFile();
            ISymbolsLink Link = Factory.CreatesTheLink(null, null);
            RangeDefinition Ranges = ((Symbol)Link.Symbols.GetByName("Counter")).RangeDefinition;
            // One value is added to Counter's range, so the list below starts with a single item.
            Ranges.Add(new SimpleValue(Ranges, (short)5, null));
            using (Form Host = new Form())
            {
                RangeListView View = new RangeListView();
                Host.Controls.Add(View);
                View.InitialLanguage = "en";
                View.Ranges = Ranges;
                // The language is set before the ranges, and the display is filled explicitly
                // after they are given.
                View.UpdateDisplay();
                Host.Show();
                ListBox List = Find<ListBox>(View, "UIRangeListBox");
                // Selects the only item so Delete has a target.
                List.SelectedIndex = 0;

                Find<Button>(View, "btDelete").PerformClick();

                // The list box itself is emptied, not just the selection cleared.
                Assert.Equal(0, List.Items.Count);
            }
        }
    }
}
