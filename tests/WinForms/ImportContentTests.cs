/*
 * Creates an engine link from one L5X file and runs the import dialog on that link with a second
 * file, then checks that the link gains the new symbols while keeping its old one, its name and
 * its place as the engine's only link.
 */
namespace Bellero.Tests.WinForms
{
    using System.IO;
    using JaldeMex.SymbolSharing;
    using global::TortaTor;
    using Xunit;

    public class ImportContentTests : WinFormsTestBase
    {
        [Fact]
        public void ImportingAFileAddsItsSymbolsToTheEditedLink()
        {
            // The file sits in the base class's module folder, so it is removed together with the
            // folder on dispose.
            string Other = Path.Combine(Folder, "press.L5X");
            File.WriteAllText(Other,
                "<?xml version='1.0' encoding='UTF-8' standalone='yes'?>" +
                "<RSLogix5000Content SchemaRevision='1.0' SoftwareRevision='18.00' TargetName='Press' TargetType='Controller'>" +
                "<Controller><DataTypes /><Tags><Tag Name='Speed' TagType='Base' DataType='REAL' /></Tags></Controller></RSLogix5000Content>");
            // EM060 is the format that the base class's formats file declares; the link gets an
            // empty connection parameter list.
            ISymbolsLink Edited = SymbolsSharingManager.CreatesInternalSourceLink("Press", "EM060", Other, new ConnectionParameterSettingList());
            Assert.NotNull(Edited.Symbols.GetByName("Speed"));

            using (ImportContentDialog Dialog = new ImportContentDialog())
            {
                Dialog.TargetLink = Edited;
                Dialog.FileName = WriteSymbolFile();
                // Import returns true once the file's symbols are read into the target link.
                Assert.True(Dialog.Import());
            }

            Assert.NotNull(Edited.Symbols.GetByName("Counter"));
            Assert.NotNull(Edited.Symbols.GetByName("Speed"));
            Assert.Equal("Press", Edited.Name);
            // The import fills the edited link, so the engine still holds one link.
            Assert.Single(SymbolsSharingManager.LinkList);
        }
    }
}
