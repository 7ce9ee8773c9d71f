/*
 * Checks the symbol converter writing an output file from a symbol table. Converting twice into
 * the same file must succeed both times with no error raised through
 * SymbolsSharingManager.OnError. An input file that does not exist must fail and create no output.
 * OnError is a static event, so the constructor subscribes Collect and Dispose unsubscribes it; a
 * handler left attached would keep gathering errors from later tests.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using JaldeMex.SymbolSharing;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class ConverterOutputFileTests : IDisposable
    {
        private readonly string Folder = Path.Combine(Path.GetTempPath(), "symconv_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> Errors = new List<string>();

        public ConverterOutputFileTests()
        {
            Directory.CreateDirectory(Folder);
            // The converter's own formats file and L5X definitions, shipped beside the program.
            SymbolsSharingManager.ModuleFolder = null;
            SymbolsSharingManager.OnError += Collect;
        }

        private void Collect(ErrorCodes TheError, string Info)
        {
            // Each error is kept as its code and text, so a failing assertion shows what went
            // wrong.
            Errors.Add(TheError + " -> " + Info);
        }

        [Fact]
        public void ConvertingToANewFileAndThenOverItRaisesNoError()
        {
            string Input = Path.Combine(Folder, "plant.sym");
            File.WriteAllText(Input,
                "<CoDeSysSymbolTable><SymbolHeader><ProjectId>4711</ProjectId></SymbolHeader><SymbolTypeList>" +
                "<TypeSimple TypeId='1'>INT</TypeSimple></SymbolTypeList>" +
                "<SymbolVarList><Var Type='1' Access='98'>.Counter</Var></SymbolVarList></CoDeSysSymbolTable>");
            SymbolsConverter.Converter Cvt = new SymbolsConverter.Converter { SourceFormat = "EX001", InputFileName = Input, OutputFileName = Path.Combine(Folder, "plant.L5X") };

            Assert.True(Cvt.Convert());
            Assert.Empty(Errors);
            // The second Convert writes over the file the first one created and must succeed just
            // the same.
            Assert.True(Cvt.Convert());
            Assert.Empty(Errors);
        }

        [Fact]
        public void ConvertingAnInputFileThatDoesNotExistFails()
        {
            SymbolsConverter.Converter Cvt = new SymbolsConverter.Converter { SourceFormat = "EX001", InputFileName = Path.Combine(Folder, "none.sym"), OutputFileName = Path.Combine(Folder, "none.L5X") };

            Assert.False(Cvt.Convert());
            Assert.False(File.Exists(Path.Combine(Folder, "none.L5X")));
        }

        public void Dispose()
        {
            SymbolsSharingManager.OnError -= Collect;
            // An IOException while deleting the folder is ignored so it cannot fail the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
