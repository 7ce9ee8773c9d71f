namespace Bellero.Tests.Script
{
    using System;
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

        private static string DriverXml(string internalName, string moduleName) =>
            "<Driver><PropertyInfo>" +
            "<Property Name=\"InternalName\"><Default>" + internalName + "</Default></Property>" +
            "<Property Name=\"ModuleName\"><Default>" + moduleName + "</Default></Property>" +
            "</PropertyInfo><Information><Property ID=\"Manufacturer\">Acme</Property></Information></Driver>";

        private string CreateDriverList(params string[] drivers)
        {
            var file = Path.Combine(folder, "IODriverList.xml");
            var directories = drivers.Select(d => new DirectoryInfo(Path.Combine(folder, d)));

            var result = XmlHelper.CreateFile(directories, file, "2.1", name => "stamp-" + name, name => DriverXml(name.Split('_')[0], "Module" + name));

            Assert.True(result.IsSuccess);
            return file;
        }

        [Fact]
        public void ADriverListWrittenByCreateFileIsReadBack()
        {
            var file = CreateDriverList("DrvA", "DrvB");

            Assert.True(XmlHelper.IsValidVersion(file, "2.1"));
            Assert.False(XmlHelper.IsValidVersion(file, "2.2"));
            var drivers = XmlHelper.BuildDriverList(file);
            Assert.Equal(Tuple.Create("ModuleDrvA", "stamp-DrvA"), drivers["DrvA"]);
            Assert.Equal(Tuple.Create("ModuleDrvB", "stamp-DrvB"), drivers["DrvB"]);
        }

        [Fact]
        public void ADuplicateDriverGivesAnEmptyDriverList()
        {
            var file = CreateDriverList("DrvA_1", "DrvA_2");

            Assert.Empty(XmlHelper.BuildDriverList(file));
        }

        [Fact]
        public void CreateFileRefusesNoDirectories()
        {
            var result = XmlHelper.CreateFile(null, Path.Combine(folder, "x.xml"), "1", n => n, n => n);

            Assert.False(result.IsSuccess);
            Assert.False(File.Exists(Path.Combine(folder, "x.xml")));
        }
    }
}
