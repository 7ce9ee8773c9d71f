/*
 * Tests XmlHelper's driver list files. CreateFile builds IODriverList.xml from driver directories
 * and a version, asking two callbacks for each directory's stamp and driver XML. IsValidVersion
 * and BuildDriverList read that file back. CreateDriverDictionary reads a hand-written list into
 * nested dictionaries. Each test instance works in its own temporary folder, created in the
 * constructor and deleted in Dispose.
 */
namespace Bellero.Tests.Script
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Bellero.Utilities;
    using Xunit;

    public class XmlHelperTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "XmlHelperTests" + Guid.NewGuid().ToString("N"));

        public XmlHelperTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds the driver XML that CreateFile receives for a directory: the InternalName and
        /// ModuleName defaults plus one Information entry.
        /// </summary>
        private static string DriverXml(string internalName, string moduleName) =>
            "<Driver><PropertyInfo>" +
            "<Property Name=\"InternalName\"><Default>" + internalName + "</Default></Property>" +
            "<Property Name=\"ModuleName\"><Default>" + moduleName + "</Default></Property>" +
            "</PropertyInfo><Information><Property ID=\"Manufacturer\">Acme</Property></Information></Driver>";

        private string CreateDriverList(params string[] drivers)
        {
            var file = Path.Combine(folder, "IODriverList.xml");
            // The directories are not created on disk, and CreateFile is still expected to
            // succeed.
            var directories = drivers.Select(d => new DirectoryInfo(Path.Combine(folder, d)));

            // The callbacks receive the directory name. The internal name is the part before '_'
            // and the module is "Module" plus the whole name, so "DrvA_1" gives DrvA and
            // ModuleDrvA_1.
            var result = XmlHelper.CreateFile(directories, file, "2.1", name => "stamp-" + name, name => DriverXml(name.Split('_')[0], "Module" + name));

            Assert.True(result.IsSuccess);
            return file;
        }

        [Fact]
        public void ADriverListWrittenByCreateFileIsReadBack()
        {
            var file = CreateDriverList("DrvA", "DrvB");

            Assert.True(XmlHelper.IsValidVersion(file, "2.1"));
            // The version check matches only the version the file was written with.
            Assert.False(XmlHelper.IsValidVersion(file, "2.2"));
            var drivers = XmlHelper.BuildDriverList(file);
            // Entries are keyed by internal name and hold the module name and the stamp.
            Assert.Equal(Tuple.Create("ModuleDrvA", "stamp-DrvA"), drivers["DrvA"]);
            Assert.Equal(Tuple.Create("ModuleDrvB", "stamp-DrvB"), drivers["DrvB"]);
        }

        [Fact]
        public void ADuplicateDriverGivesAnEmptyDriverList()
        {
            // Both directories give the internal name DrvA.
            var file = CreateDriverList("DrvA_1", "DrvA_2");

            // The duplicate internal name yields an empty list rather than an exception.
            Assert.Empty(XmlHelper.BuildDriverList(file));
        }

        [Fact]
        public void CreateFileRefusesNoDirectories()
        {
            // Null directories make CreateFile fail without writing the target file.
            var result = XmlHelper.CreateFile(null, Path.Combine(folder, "x.xml"), "1", n => n, n => n);

            Assert.False(result.IsSuccess);
            Assert.False(File.Exists(Path.Combine(folder, "x.xml")));
        }

        /// <summary>
        /// Writes a list with one manufacturer and one driver, DrvA. The equipment XML is placed
        /// inside the driver after its UILayout, whose only field is Timeout.
        /// </summary>
        private string WriteDriverDictionaryFile(string equipment)
        {
            var file = Path.Combine(folder, "IODriverList.xml");
            File.WriteAllText(file,
                "<IODriverList><Manufacturer><ManufacturerName>Acme</ManufacturerName><Driver><PropertyInfo>" +
                "<Property Name=\"InternalName\" Type=\"String\"><Default>DrvA</Default></Property>" +
                "<Property Name=\"ModuleName\" Type=\"String\"><Default>ModA</Default></Property>" +
                "<Property Name=\"Station\" Type=\"String\"><Default>st1</Default></Property>" +
                "</PropertyInfo><Information><Property ID=\"DisplayName\">A</Property><Property ID=\"DriverType\">Serial</Property>" +
                "<Property ID=\"MaxAllowedDriver\">1</Property><Property ID=\"MaxAllowedEquipment\">2</Property></Information>" +
                "<UILayout><Fields><Field Name=\"Timeout\" Type=\"Integer\" /></Fields></UILayout>" + equipment +
                "</Driver></Manufacturer></IODriverList>");
            return file;
        }

        [Fact]
        public void ADriverPropertyWithoutLayoutFieldKeepsItsOwnType()
        {
            // Station has no matching field in the UILayout, so its type is expected to stay
            // "String", the type from its own attribute.
            var driver = XmlHelper.CreateDriverDictionary(WriteDriverDictionaryFile(string.Empty))["DrvA"];

            // "Properties" holds a list of dictionaries, each with Name, Type and Value keys.
            var station = ((IList<object>)driver["Properties"]).Cast<IDictionary<string, object>>().Single(p => (string)p["Name"] == "Station");
            Assert.Equal("String", station["Type"]);
            Assert.Equal("st1", station["Value"]);
        }

        [Fact]
        public void AnEquipmentPropertyWithUiPathButNoLayoutGroupsIsRead()
        {
            var file = WriteDriverDictionaryFile(
                "<Equipment><PropertyInfo><Property Name=\"InternalName\" Type=\"String\"><Default>EqA</Default></Property>" +
                "<Property Name=\"Address\" Type=\"String\" UIPath=\"Main.Address\"><Default>1</Default></Property></PropertyInfo>" +
                "<Information><Property ID=\"DisplayName\">E</Property></Information><UILayout><Fields /></UILayout></Equipment>");

            // The equipment has a UIPath property but an empty Fields element; the check is only
            // that reading still yields DrvA.
            Assert.True(XmlHelper.CreateDriverDictionary(file).ContainsKey("DrvA"));
        }
    }
}
