/*
 * Tests of the SoMachine symbol configuration format. Each test builds a configuration XML from
 * strings, writes it through WriteFile and opens it with CreateLink under the "SOM" key, then
 * checks the link's names, types, groups and symbols. Other cases cover an alias type after
 * UpdateNow, a formats file without a MinVersion attribute, and a version older than the supported
 * one, which is reported through the static OnError event. The manager's module folder and error
 * event are static, so tests in the collection run one after another.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.Linq;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class SoMachineFormatTests : SymbolSharingTestBase
    {
        /// <summary>
        /// Per the first test's asserts, ProjectInfo's devicename becomes the link's Name and its
        /// name becomes ApplicativeID. The last test replaces the Version text to make an old
        /// configuration.
        /// </summary>
        private const string Header =
            "<?xml version='1.0' encoding='utf-8'?>" +
            "<Symbolconfiguration xmlns='http://www.3s-software.com/schemas/Symbolconfiguration.xsd'>" +
            "<Header><Version>3.5.16.0</Version><ProjectInfo name='Packer' devicename='M262' /></Header>";

        // A symbol configuration as the SoMachine module reads it: simple types, a structure
        // (pouclass STRUCTURE) and a node list with a group.
        private const string Source = Header +
            "<TypeList>" +
            "<TypeSimple name='T_INT' iecname='INT' typeclass='Int' size='2' />" +
            "<TypeSimple name='T_BOOL' iecname='BOOL' typeclass='Bool' size='1' />" +
            "<TypeUserDef name='T_Motor' iecname='Motor' typeclass='Userdef' pouclass='STRUCTURE' nativesize='4'>" +
            "<UserDefElement iecname='Speed' type='T_INT' byteoffset='0' />" +
            "<UserDefElement iecname='On' type='T_BOOL' byteoffset='2' />" +
            "</TypeUserDef>" +
            "</TypeList>" +
            "<NodeList><Node name='Application'>" +
            "<Node name='Counter' type='T_INT' access='ReadWrite' />" +
            "<Node name='GVL'>" +
            "<Node name='M1' type='T_Motor' access='Read' />" +
            "</Node>" +
            "</Node></NodeList>" +
            "</Symbolconfiguration>";

        [Fact]
        public void ReadsTypesGroupsAndSymbolsOfTheConfiguration()
        {
            bool Ready;
            // Ready is set by CreateLink through its out parameter; this test expects it true and
            // no data errors.
            ISymbolsLink Link = CreateLink("SOM", WriteFile("packer.xml", Source), out Ready);

            Assert.True(Ready);
            Assert.Empty(Link.DataErrors);
            Assert.Equal("M262", Link.Name);
            Assert.Equal("Packer", Link.ApplicativeID);
            Assert.Equal("Machine Expert", Link.EngineeringTool);

            // The address name joins the enclosing node names with dots: Counter sits under
            // Application, giving "Application.Counter".
            Symbol Counter = ((SymbolsLink)Link).Symbols.AllSymbols().Single(s => s.Name == "Counter");
            Assert.Equal(DataTypeKind.INT, Counter.DataTypeKind);
            Assert.Equal(AccessMode.ReadWrite, Counter.Access);
            Assert.Equal("Application.Counter", Counter.Address.UnlocatedAddress.Name);

            Symbol M1 = ((SymbolsLink)Link).Symbols.AllSymbols().Single(s => s.Name == "M1");
            // GVL is a Node without a type, so it becomes M1's group owner rather than a symbol.
            Assert.Equal("GVL", M1.GroupOwner.Name);
            // T_Motor is a TypeUserDef with pouclass STRUCTURE, so M1's attached type is a
            // structure whose fields keep the UserDefElement order Speed, On.
            StructureDataType Motor = Assert.IsType<StructureDataType>(M1.AttachedType);
            Assert.Equal(new[] { "Speed", "On" }, Motor.Fields.Cast<Field>().Select(f => f.Name));
            Assert.Equal(new[] { DataTypeKind.INT, DataTypeKind.BOOL }, Motor.Fields.Cast<Field>().Select(f => f.FieldTypeKind).ToArray());
            // Each field becomes a sub-symbol whose address extends M1's: Application.GVL.M1 plus
            // ".Speed" or ".On".
            Assert.Equal(new[] { "Application.GVL.M1.Speed", "Application.GVL.M1.On" }, M1.SubSymbols.Select(s => s.Address.UnlocatedAddress.Name));
        }

        [Fact]
        public void AnAliasTypeStaysANamedBasicTypeWhenTheLinkIsUpdated()
        {
            // SPEED is an alias of INT (a TypeSimple with aliasedtype).
            string AliasSource = Source.Replace("<TypeSimple name='T_BOOL'",
                "<TypeSimple name='T_SPEED' iecname='SPEED' typeclass='Int' aliasedtype='T_INT' aliasediecname='INT' size='2' /><TypeSimple name='T_BOOL'");
            bool Ready;
            // The alias source inserts T_SPEED just before T_BOOL, keeping the rest of Source
            // unchanged.
            SymbolsLink Link = (SymbolsLink)CreateLink("SOM", WriteFile("packer.xml", AliasSource), out Ready);

            Assert.True(Link.UpdateNow());
            // After UpdateNow the alias is read as a named basic type rather than a new simple
            // type, with INT as its overridden kind.
            NamedBasicDataType Speed = Assert.IsType<NamedBasicDataType>(Link.DataTypes.AllDataTypes().Single(t => t.Name == "SPEED"));
            Assert.Equal(DataTypeKind.INT, Speed.OverridenType);
        }

        [Fact]
        public void AConfigurationIsReadWhenTheSettingsGiveNoMinimumVersion()
        {
            string Formats = System.IO.Path.Combine(Folder, SymbolsSharingManager.FormatsFileName);
            // Removes the MinVersion attribute from the formats file in the test folder; the next
            // line points the manager's module folder at that folder.
            System.IO.File.WriteAllText(Formats, System.IO.File.ReadAllText(Formats).Replace("MinVersion='30503' ", ""));
            SymbolsSharingManager.ModuleFolder = Folder;

            bool Ready;
            ISymbolsLink Link = CreateLink("SOM", WriteFile("packer.xml", Source), out Ready);

            Assert.Empty(Link.DataErrors);
            Assert.Equal("M262", Link.Name);
        }

        [Fact]
        public void AConfigurationOlderThanTheSupportedVersionIsReported()
        {
            System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
            // Each reported error is kept as "Code:Info" so the exact message can be matched
            // below.
            SymbolSharingManagerErrorHandler Handler = (Code, Info) => Errors.Add(Code + ":" + Info);
            SymbolsSharingManager.OnError += Handler;
            try
            {
                bool Ready;
                ISymbolsLink Link = CreateLink("SOM", WriteFile("old.xml", Source.Replace("3.5.16.0", "3.4.0.0")), out Ready);

                Assert.NotEmpty(Link.DataErrors);
                Assert.Contains("RemoteConfigurationNotSupported: Source version is too old :3.4.0.0", Errors);
            }
            finally
            {
                // OnError is static, so the handler is removed even when an assert fails, keeping
                // it out of later tests.
                SymbolsSharingManager.OnError -= Handler;
            }
        }
    }
}
