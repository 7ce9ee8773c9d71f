/*
 * Tests reading a Symbolconfiguration export through the "PD3" format. Each test writes Source, or
 * a copy changed by one Replace, into the base's temporary folder and creates a link with
 * CreateLink. It then calls UpdateNow before it checks the link's name, symbols, groups and
 * attached types. The last two tests check the state the link is left in when reading is refused
 * or the file is not accepted. The refusal test reads it just after creation, and the rejection
 * test reads only the factory's Ready flag.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.Linq;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class PacDrive3FormatTests : SymbolSharingTestBase
    {
        // A Symbolconfiguration export as the PacDrive 3 module reads it: simple types, a
        // structure (TypeUserDef), an array (TypeArray) and a node list with a group.
        private const string Source =
            "<?xml version='1.0' encoding='utf-8'?>" +
            "<Symbolconfiguration xmlns='http://www.3s-software.com/schemas/Symbolconfiguration.xsd'>" +
            "<Header><ProjectInfo name='Line1' /></Header>" +
            "<TypeList>" +
            "<TypeSimple name='T_INT' iecname='INT' typeclass='Int' size='2' />" +
            "<TypeSimple name='T_BOOL' iecname='BOOL' typeclass='Bool' size='1' />" +
            "<TypeSimple name='T_STRING' iecname='STRING' typeclass='String' size='20' />" +
            "<TypeUserDef name='T_Motor' iecname='Motor' typeclass='Userdef'>" +
            "<UserDefElement iecname='Speed' type='T_INT' />" +
            "<UserDefElement iecname='On' type='T_BOOL' />" +
            "</TypeUserDef>" +
            "<TypeArray name='T_ARRAY_INT' iecname='ARRAY [1..3] OF INT' basetype='T_INT'>" +
            "<ArrayDim minrange='1' maxrange='3' />" +
            "</TypeArray>" +
            "</TypeList>" +
            "<NodeList><Node name='Application'>" +
            "<Node name='Counter' type='T_INT' access='ReadWrite'><Comment>pieces</Comment></Node>" +
            "<Node name='GVL'>" +
            "<Node name='M1' type='T_Motor' access='Read' />" +
            "<Node name='Label' type='T_STRING' access='ReadWrite' />" +
            "<Node name='Table' type='T_ARRAY_INT' access='Write' />" +
            "</Node>" +
            "</Node></NodeList>" +
            "</Symbolconfiguration>";

        [Fact]
        public void UpdateReadsTypesGroupsAndSymbolsOfTheExport()
        {
            string FileName = WriteFile("plc.xml", Source);
            bool Ready;
            // The concrete SymbolsLink is used here for UpdateNow and GetSymbolsGroupByName. Ready
            // is the factory's answer, given before the link exists.
            SymbolsLink Link = (SymbolsLink)CreateLink("PD3", FileName, out Ready);
            Assert.True(Ready);

            // The first UpdateNow fills the link from the file, and every check below depends on
            // it.
            Assert.True(Link.UpdateNow());

            // The link's name is expected to come from the ProjectInfo name in the Header,
            // 'Line1', not from the file name.
            Assert.Equal("Line1", Link.Name);
            Symbol Counter = Link.Symbols.AllSymbols().Single(s => s.Name == "Counter");
            Assert.Equal(DataTypeKind.INT, Counter.DataTypeKind);
            Assert.Equal(AccessMode.ReadWrite, Counter.Access);
            // The address joins the enclosing Node names with dots: Application and Counter give
            // "Application.Counter". GVL likewise enters M1's path below.
            Assert.Equal("Application.Counter", Counter.SymbolAddress.UnlocatedAddress.Name);
            Assert.Equal("pieces", Counter.Comment.ToString());

            SymbolsGroup Gvl = Link.GetSymbolsGroupByName("GVL");
            Symbol M1 = Gvl.Symbols.AllSymbols().Single(s => s.Name == "M1");
            // T_Motor names the TypeUserDef, so M1 carries a structure whose fields keep the
            // UserDefElement order Speed, On.
            StructureDataType Motor = Assert.IsType<StructureDataType>(M1.AttachedType);
            Assert.Equal(new[] { "Speed", "On" }, Motor.Fields.Cast<Field>().Select(f => f.Name));
            // Each field gives a sub-symbol addressed as the parent's address plus the field name.
            Assert.Equal(new[] { "Application.GVL.M1.Speed", "Application.GVL.M1.On" },
                M1.SubSymbols.Select(s => s.SymbolAddress.UnlocatedAddress.Name));

            Symbol Label = Gvl.Symbols.AllSymbols().Single(s => s.Name == "Label");
            // T_STRING declares size 20 and the length read is that same 20.
            Assert.Equal(20, Label.StringLength);

            // ArrayDim 1..3 gives first index 1 and count 3, that is maxrange - minrange + 1. The
            // element kind comes from basetype T_INT.
            ArrayDataType Table = Assert.IsType<ArrayDataType>(Gvl.Symbols.AllSymbols().Single(s => s.Name == "Table").AttachedType);
            Assert.Equal(DataTypeKind.INT, Table.DimensionTypeKind);
            Assert.Equal(1, Table.Dimensions.Single().FirstIndex);
            Assert.Equal(3, Table.Dimensions.Single().Count);
        }

        [Fact]
        public void AnUpdateKeepsTheSymbolsStillExportedAndRemovesTheOthers()
        {
            string FileName = WriteFile("plc.xml", Source);
            bool Ready;
            SymbolsLink Link = (SymbolsLink)CreateLink("PD3", FileName, out Ready);
            Assert.True(Link.UpdateNow());
            // The instance is kept so that after the second update the test can check that it is
            // the same object.
            Symbol Counter = Link.Symbols.AllSymbols().Single(s => s.Name == "Counter");

            // Rewrites the file without the Label node, so the second update sees one symbol
            // fewer.
            System.IO.File.WriteAllText(FileName, Source.Replace("<Node name='Label' type='T_STRING' access='ReadWrite' />", ""));
            Assert.True(Link.UpdateNow());

            // Assert.Same demands the identical instance, not a new symbol with the same name.
            Assert.Same(Counter, Link.Symbols.AllSymbols().Single(s => s.Name == "Counter"));
            Assert.DoesNotContain(Link.Symbols.AllSymbols(), s => s.Name == "Label");
            // Sorting makes the check independent of the order AllSymbols yields. M1 and Table sit
            // in GVL, so AllSymbols also lists group members.
            Assert.Equal(new[] { "Counter", "M1", "Table" }, Link.Symbols.AllSymbols().Select(s => s.Name).OrderBy(n => n));
        }

        [Fact]
        public void AStructureFieldKeepsItsComment()
        {
            // Only the Speed element is changed, from self-closing to one holding a Comment child.
            string FileName = WriteFile("plc.xml", Source.Replace("<UserDefElement iecname='Speed' type='T_INT' />",
                "<UserDefElement iecname='Speed' type='T_INT'><Comment>rpm</Comment></UserDefElement>"));
            bool Ready;
            SymbolsLink Link = (SymbolsLink)CreateLink("PD3", FileName, out Ready);

            Assert.True(Link.UpdateNow());

            Symbol M1 = Link.GetSymbolsGroupByName("GVL").Symbols.AllSymbols().Single(s => s.Name == "M1");
            Field Speed = ((StructureDataType)M1.AttachedType).Fields.Cast<Field>().Single(f => f.Name == "Speed");
            Assert.Equal("rpm", Speed.Comment.ToString());
        }

        [Fact]
        public void ASymbolOfATypeNotInTheTypeListIsReadAsPointer()
        {
            // Inserts a Ref node before GVL whose type T_POINTER_TO_INT has no entry in the
            // TypeList.
            string FileName = WriteFile("plc.xml", Source.Replace("<Node name='GVL'>",
                "<Node name='Ref' type='T_POINTER_TO_INT' access='Read' /><Node name='GVL'>"));
            bool Ready;
            SymbolsLink Link = (SymbolsLink)CreateLink("PD3", FileName, out Ready);

            Assert.True(Link.UpdateNow());

            Symbol Ref = Link.Symbols.AllSymbols().Single(s => s.Name == "Ref");
            // The unknown type is read as Ptr kind but keeps the exported type name. Counter still
            // loading shows the rest of the file is read.
            Assert.Equal(DataTypeKind.Ptr, Ref.DataTypeKind);
            Assert.Equal("T_POINTER_TO_INT", Ref.UserVisibleTypeName);
            Assert.Contains(Link.Symbols.AllSymbols(), s => s.Name == "Counter");
        }

        [Fact]
        public void ReadRefusesACallerWithoutTheExpectedSignature()
        {
            string FileName = WriteFile("plc.xml", Source);
            bool Ready;
            // No UpdateNow here: the state checked is the one left right after creation.
            ISymbolsLink Link = CreateLink("PD3", FileName, out Ready);

            // The module reads only for a signed caller: the link is left empty with the reason.
            Assert.Equal(0, Link.Symbols.Count);
            // The refusal is reported as a data error whose message contains "BadProduct".
            Assert.Contains(Link.DataErrors, e => e.Message.Contains("BadProduct"));
        }

        [Fact]
        public void AFileWithoutHeaderAndNodeListIsNotAccepted()
        {
            // The root element and namespace match the export, but Header and NodeList are both
            // absent.
            string FileName = WriteFile("other.xml",
                "<Symbolconfiguration xmlns='http://www.3s-software.com/schemas/Symbolconfiguration.xsd'><TypeList /></Symbolconfiguration>");
            bool Ready;
            CreateLink("PD3", FileName, out Ready);

            // Ready is the factory's ReadyToAccessSymbols, so the file is turned down before any
            // link content exists.
            Assert.False(Ready);
        }
    }
}
