namespace Bellero.Tests.Start
{
    using System.IO;
    using Bellero.UI.Shared.Helpers;
    using Xunit;

    /// <summary>
    /// The shell's saved docking layout: a missing file is not saved over, a missing folder gets the default layout
    /// copied in, a readable file is loaded.
    /// </summary>
    public class DockingLayoutFileTests
    {
        [Fact]
        public void LayoutFileStatesAndDefaultCopyIntoAMissingFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var file = Path.Combine(folder, "DockingLayout.xml");
            Assert.Equal(FileState.DirectoryNotExist, ResourceHelper.IsFileAccessible(file));

            ResourceHelper.CopyFromResourceFileToLocalFile(typeof(Bellero.Main.DockingLayoutSaveLoad.DockingLayoutHelper).Assembly, "DefaultDockingLayoutFile.xml", file);
            try
            {
                Assert.Equal(FileState.Accessible, ResourceHelper.IsFileAccessible(file));
                Assert.Contains("<LayoutRoot>", File.ReadAllText(file));
                Assert.Equal(FileState.NotExist, ResourceHelper.IsFileAccessible(Path.Combine(folder, "other.xml")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
