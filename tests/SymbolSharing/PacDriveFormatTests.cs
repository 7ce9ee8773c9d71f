/*
 * Tests reading a CoDeSys symbol table through the "PD" format. Unlike the PD3 tests, none calls
 * UpdateNow: each checks the link straight after CreateLink and looks symbols up with GetByName.
 * Variables named ".Name" land at the top and "GVL.Name" inside group GVL. Variants made with
 * Replace show that an unresolved type is dropped or marked, while another root element is
 * refused.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.Linq;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class PacDriveFormatTests : SymbolSharingTestBase
    {
        // A CoDeSys symbol table as the PacDrive module reads it: simple types, a string, a
        // structure, and variables at the top (".Name") and in a group ("GVL.Name").
        private const string Source =
            "<CoDeSysSymbolTable>" +
            "<SymbolHeader><ProjectId>4711</ProjectId></SymbolHeader>" +
            "<SymbolTypeList>" +
            "<TypeSimple TypeId='1'>INT</TypeSimple>" +
            "<TypeSimple TypeId='2'>BOOL</TypeSimple>" +
            "<TypeString TypeId='3' Size='21' />" +
            "<TypeUserdef TypeId='10'><Name>Motor</Name><Var Type='1' Flags='259'>Speed</Var><Var Type='2' Flags='259'>On</Var></TypeUserdef>" +
            "</SymbolTypeList>" +
            "<SymbolVarList>" +
            "<Var Type='1' Access='98'>.Counter</Var>" +
            "<Var Type='10' Access='114'>GVL.M1</Var>" +
            "<Var Type='3' Access='98'>GVL.Label</Var>" +
            "</SymbolVarList>" +
            "</CoDeSysSymbolTable>";

        [Fact]
        public void ReadsTypesGroupsAndSymbolsOfTheTable()
        {
            bool Ready;
            // The file name Line1.sym is expected to give the link name Line1, and ProjectId 4711
            // gives ApplicativeID "4711".
            ISymbolsLink Link = CreateLink("PD", WriteFile("Line1.sym", Source), out Ready);

            Assert.True(Ready);
            Assert.Empty(Link.DataErrors);
            Assert.Equal("Line1", Link.Name);
            Assert.Equal("4711", Link.ApplicativeID);

            Symbol Counter = (Symbol)Link.Symbols.GetByName("Counter");
            Assert.Equal(DataTypeKind.INT, Counter.DataTypeKind);
            // In this table, Access 98 reads as ReadWrite and Access 114, on M1 below, as
            // ReadOnly.
            Assert.Equal(AccessMode.ReadWrite, Counter.Access);

            SymbolsGroup Gvl = (SymbolsGroup)Link.Symbols.GetByName("GVL");
            Symbol M1 = (Symbol)Gvl.Symbols.GetByName("M1");
            Assert.Equal(AccessMode.ReadOnly, M1.Access);
            StructureDataType Motor = Assert.IsType<StructureDataType>(M1.AttachedType);
            Assert.Equal("Motor", Motor.Name);
            Assert.Equal(new[] { "Speed", "On" }, Motor.Fields.Cast<Field>().Select(f => f.Name));
            // Addresses start at the group, "GVL.M1.Speed", as the variable name holds no
            // Application level.
            Assert.Equal(new[] { "GVL.M1.Speed", "GVL.M1.On" }, M1.SubSymbols.Select(s => s.Address.UnlocatedAddress.Name));

            Symbol Label = (Symbol)Gvl.Symbols.GetByName("Label");
            // TypeString Size 21 gives StringLength 20: one less than the declared size, unlike
            // PD3's size 20 giving 20.
            Assert.Equal(20, Label.StringLength);
        }

        [Fact]
        public void AMemberOrASymbolOfATypeNotInTheListDoesNotStopTheLoad()
        {
            bool Ready;
            // The first Replace points member On at missing type 99, and the second adds a first
            // variable .Lost of missing type 98.
            ISymbolsLink Link = CreateLink("PD", WriteFile("Line2.sym", Source
                .Replace("<Var Type='2' Flags='259'>On</Var>", "<Var Type='99' Flags='259'>On</Var>")
                .Replace("<SymbolVarList>", "<SymbolVarList><Var Type='98' Access='98'>.Lost</Var>")), out Ready);

            Assert.True(Ready);
            // A variable of an unknown type is dropped, while Counter after it still loads.
            Assert.Null(Link.Symbols.GetByName("Lost"));
            Assert.NotNull(Link.Symbols.GetByName("Counter"));
            SymbolsGroup Gvl = (SymbolsGroup)Link.Symbols.GetByName("GVL");
            StructureDataType Motor = (StructureDataType)((Symbol)Gvl.Symbols.GetByName("M1")).AttachedType;
            // A member of an unknown type is kept in the structure with kind Unknown, not dropped.
            Assert.Equal(DataTypeKind.Unknown, Motor.Fields.Cast<Field>().Single(f => f.Name == "On").DataTypeKind);
        }

        [Fact]
        public void ATableWithAnotherRootIsNotAccepted()
        {
            bool Ready;
            // The root is SymbolTable, not CoDeSysSymbolTable.
            ISymbolsLink Link = CreateLink("PD", WriteFile("other.sym", "<SymbolTable />"), out Ready);

            Assert.False(Ready);
            Assert.Equal(0, Link.Symbols.Count);
            // The link is still created, but it is empty and carries the reason among its data
            // errors.
            Assert.NotEmpty(Link.DataErrors);
        }
    }
}
