namespace Bellero.Tests.Download
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using Bellero.DomainLayer.Services.Download.BootData;
    using Xunit;

    /// <summary>The boot data file that a download writes for the panel, with the start screen's splash image.</summary>
    public class BootDataTests
    {
        [Fact]
        public void TheSplashImageKeepsItsPixelsInTheBootData()
        {
            var image = new Bitmap(8, 2, PixelFormat.Format24bppRgb);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.FromArgb(200, 100, 50));
            }

            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = new CreateBootData().Create_BOOTDATA(CreateBootData.TARGETTYPE_ZENZAI, 1, image, 0, 0, 0, folder);
            byte[] data = File.ReadAllBytes(file);
            Directory.Delete(folder, true);

            // The pixels follow the splash header at 0x2854, four bytes each: blue, green, red and a zero.
            Assert.Equal(Enumerable.Repeat(new byte[] { 50, 100, 200, 0 }, 16).SelectMany(pixel => pixel), data.Skip(0x2854));
        }
    }
}
