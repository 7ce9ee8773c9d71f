/*
 * Checks the L5X module against an RSLogix 5000 export: reading one into a link, writing a link's
 * symbols out as controller tags, and reporting an export that lacks data types. CreateLink,
 * WriteFile and Folder come from SymbolSharingTestBase, and CreateLink's out flag says whether the
 * link came up ready.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.IO;
    using System.Linq;
    using System.Xml;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class L5XFormatTests : SymbolSharingTestBase
    {
        // An RSLogix 5000 export as the L5X module reads it: a user structure and controller
        // tags of a basic type and of the structure.
        private const string Source =
            "<?xml version='1.0' encoding='UTF-8' standalone='yes'?>" +
            "<RSLogix5000Content SchemaRevision='1.0' SoftwareRevision='20.01' TargetName='Line1' TargetType='Controller' Owner='Acme'>" +
            "<Controller Name='Line1'>" +
            "<DataTypes>" +
            "<DataType Name='Motor' Family='NoFamily' Class='User'><Members>" +
            "<Member Name='Speed' DataType='INT' Dimension='0' Radix='Decimal' Hidden='false' ExternalAccess='Read/Write' />" +
            "<Member Name='Power' DataType='REAL' Dimension='0' Radix='Float' Hidden='false' ExternalAccess='Read Only' />" +
            "</Members></DataType>" +
            "</DataTypes>" +
            "<Tags>" +
            "<Tag Name='Counter' TagType='Base' DataType='DINT' Radix='Decimal' ExternalAccess='Read/Write' />" +
            "<Tag Name='M1' TagType='Base' DataType='Motor' ExternalAccess='Read Only' />" +
            "</Tags>" +
            "</Controller>" +
            "</RSLogix5000Content>";

        [Fact]
        public void ReadsTheUserStructureAndTheControllerTags()
        {
            bool Ready;
            // The link's name is expected to be Line1, the export's target and controller name,
            // and its manufacturer is taken from the Owner attribute.
            ISymbolsLink Link = CreateLink("L5X", WriteFile("line1.L5X", Source), out Ready);

            Assert.True(Ready);
            Assert.Equal("Line1", Link.Name);
            Assert.Equal("Acme", Link.Manufacturer);

            // Counter is a basic DINT tag, and its Read/Write access is expected as ReadWrite.
            Symbol Counter = (Symbol)Link.Symbols.GetByName("Counter");
            Assert.Equal(DataTypeKind.DINT, Counter.DataTypeKind);
            Assert.Equal(AccessMode.ReadWrite, Counter.Access);

            // M1's DataType names the user structure Motor. Its attached type must therefore be a
            // StructureDataType whose fields keep the file order: Speed as INT, then Power as
            // REAL.
            Symbol M1 = (Symbol)Link.Symbols.GetByName("M1");
            StructureDataType Motor = Assert.IsType<StructureDataType>(M1.AttachedType);
            Assert.Equal(new[] { "Speed", "Power" }, Motor.Fields.Cast<Field>().Select(f => f.Name));
            Assert.Equal(new[] { DataTypeKind.INT, DataTypeKind.REAL }, Motor.Fields.Cast<Field>().Select(f => f.FieldTypeKind).ToArray());
        }

        [Fact]
        public void WritesTheSymbolsOfALinkAsControllerTags()
        {
            bool Ready;
            // The source link is read from a symbol table through the PD module; its two variables
            // become the tags to write.
            ISymbolsLink Source = CreateLink("PD", WriteFile("Line1.sym",
                "<CoDeSysSymbolTable><SymbolHeader><ProjectId>4711</ProjectId></SymbolHeader><SymbolTypeList>" +
                "<TypeSimple TypeId='1'>INT</TypeSimple><TypeSimple TypeId='2'>BOOL</TypeSimple>" +
                "</SymbolTypeList><SymbolVarList>" +
                "<Var Type='1' Access='98'>.Counter</Var><Var Type='2' Access='114'>.Ready</Var>" +
                "</SymbolVarList></CoDeSysSymbolTable>"), out Ready);
            string Output = Path.Combine(Folder, "out.L5X");
            // The destination is an L5X link on a file that does not exist yet. Clone copies the
            // source's symbols into it, and Publish writes the file.
            ISymbolsLink Destination = SymbolsSharingManager.CreatesInternalSourceLink(null, "L5X", Output, new ConnectionParameterSettingList());

            LinkCloner.Clone(Source, Destination);
            Assert.True(Destination.Publish());

            XmlDocument Written = new XmlDocument();
            Written.Load(Output);
            XmlNodeList Tags = Written.SelectNodes("/RSLogix5000Content/Controller/Tags/Tag");
            // The tags must keep the source order and carry the basic type names unchanged.
            Assert.Equal(new[] { "Counter", "Ready" }, Tags.Cast<XmlElement>().Select(t => t.GetAttribute("Name")));
            Assert.Equal(new[] { "INT", "BOOL" }, Tags.Cast<XmlElement>().Select(t => t.GetAttribute("DataType")));
        }

        [Fact]
        public void AnExportWithoutDataTypesIsReported()
        {
            bool Ready;
            // The Controller has no DataTypes element, so the link must report data errors and
            // hold no symbols.
            ISymbolsLink Link = CreateLink("L5X", WriteFile("broken.L5X",
                "<RSLogix5000Content SchemaRevision='1.0' SoftwareRevision='20.01'><Controller Name='X' /></RSLogix5000Content>"), out Ready);

            Assert.NotEmpty(Link.DataErrors);
            Assert.Equal(0, Link.Symbols.Count);
        }
    }
}
