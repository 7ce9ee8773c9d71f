/*
 * Tests of the SymbolsConverter turning a PacDrive symbol table into an L5X file. One test drives
 * the Converter class in-process; the other starts SymbolsConverter.exe with a quoted output path
 * containing a space. Each test uses its own temporary folder, and ModuleFolder is reset so the
 * converter finds its formats without the test base.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class SymbolsConverterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder name.
        /// </summary>
        private readonly string Folder = Path.Combine(Path.GetTempPath(), "symconv_" + Guid.NewGuid().ToString("N"));

        public SymbolsConverterTests()
        {
            Directory.CreateDirectory(Folder);
            // The converter's own formats file, shipped beside the program.
            SymbolsSharingManager.ModuleFolder = null;
        }

        [Fact]
        public void ConvertWritesTheSymbolsAndStructuresOfAPacDriveTableAsL5X()
        {
            string Input = Path.Combine(Folder, "line1.sym");
            File.WriteAllText(Input,
                "<CoDeSysSymbolTable><SymbolHeader><ProjectId>4711</ProjectId></SymbolHeader><SymbolTypeList>" +
                "<TypeSimple TypeId='1'>INT</TypeSimple><TypeSimple TypeId='4'>REAL</TypeSimple>" +
                "<TypeUserdef TypeId='10'><Name>Motor</Name><Var Type='1' Flags='259'>Speed</Var><Var Type='4' Flags='259'>Power</Var></TypeUserdef>" +
                "</SymbolTypeList><SymbolVarList>" +
                "<Var Type='1' Access='98'>.Counter</Var><Var Type='10' Access='114'>.M1</Var>" +
                "</SymbolVarList></CoDeSysSymbolTable>");
            string Output = Path.Combine(Folder, "line1.L5X");

            // "EX001" selects the input format. The output is read back below as an
            // RSLogix5000Content document.
            SymbolsConverter.Converter Cvt = new SymbolsConverter.Converter { SourceFormat = "EX001", InputFileName = Input, OutputFileName = Output };

            Assert.True(Cvt.Convert());
            XmlDocument Written = new XmlDocument();
            Written.Load(Output);
            // TargetName is the input file name without extension: "line1.sym" gives "line1".
            Assert.Equal("line1", Written.DocumentElement.GetAttribute("TargetName"));
            // Tags are read as "Name:DataType". The leading dot of ".Counter" and ".M1" is gone,
            // and M1's type is the structure's Name, "Motor".
            Assert.Equal(new[] { "Counter:INT", "M1:Motor" },
                Written.SelectNodes("/RSLogix5000Content/Controller/Tags/Tag").Cast<XmlElement>().Select(t => t.GetAttribute("Name") + ":" + t.GetAttribute("DataType")));
            // Motor's members keep their table order, and their types are resolved from TypeIds: 1
            // gives INT and 4 gives REAL.
            Assert.Equal(new[] { "Speed:INT", "Power:REAL" },
                Written.SelectNodes("/RSLogix5000Content/Controller/DataTypes/DataType[@Name='Motor']/Members/Member").Cast<XmlElement>().Select(m => m.GetAttribute("Name") + ":" + m.GetAttribute("DataType")));
        }

        [Fact]
        public void AQuotedOutputNameWithASpaceIsWrittenThere()
        {
            string Input = Path.Combine(Folder, "line1.sym");
            File.WriteAllText(Input,
                "<CoDeSysSymbolTable><SymbolHeader><ProjectId>4711</ProjectId></SymbolHeader><SymbolTypeList>" +
                "<TypeSimple TypeId='1'>INT</TypeSimple></SymbolTypeList>" +
                "<SymbolVarList><Var Type='1' Access='98'>.Counter</Var></SymbolVarList></CoDeSysSymbolTable>");
            // The output directory "out dir" contains a space, so the argument must stay one token
            // through its quotes.
            string Output = Path.Combine(Directory.CreateDirectory(Path.Combine(Folder, "out dir")).FullName, "line1.L5X");

            // The program as a user starts it: mono hands the spaced name on in quotes.
            var Start = new System.Diagnostics.ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymbolsConverter.exe"),
                "\"" + Input + "\" /FORMAT EX001 /OUT \"" + Output + "\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            // Standard input is redirected and closed at once, so any read of input by the program
            // sees end of input instead of waiting.
            using (var Converter = System.Diagnostics.Process.Start(Start))
            {
                Converter.StandardInput.Close();
                // Waits at most 60000 ms; a timeout returns false and fails the test.
                Assert.True(Converter.WaitForExit(60000));
            }

            // Only the file's existence at the quoted path is checked, not its content.
            Assert.True(File.Exists(Output));
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
