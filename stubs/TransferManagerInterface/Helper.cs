// Stand-in for TransferManagerInterface (see TransferTypes.cs): the packing helper that the
// packager uses to size a download package for a panel. Sizes are counted in the panel's storage
// blocks; a file takes one block more than its whole blocks, as the download module counts it.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TransferManagerInterface
{
    /// <summary>The panel a backup is made for.</summary>
    public class TargetInfo
    {
    }

    public static class Helper
    {
        private static readonly Dictionary<TargetOS, int> BlockSizes = new Dictionary<TargetOS, int>
        {
            { TargetOS.KanpaiOS, 1024 },
            { TargetOS.ZenzaiOS, 1024 },
            { TargetOS.NewPuppyOS, 1024 },
            { TargetOS.Windows, 4096 },
            { TargetOS.LT4000, 1024 },
            { TargetOS.Aurora, 4096 },
        };

        /// <summary>The size of a storage block of the panel's operating system.</summary>
        public static int GetTargetBlockSize(TargetOS osType) => BlockSizes[osType];

        public static int GetFileByteSize(FileInfo fileInfo) => (int)fileInfo.Length;

        public static int GetFileBlockSize(FileInfo fileInfo, int blockSize) => (int)(fileInfo.Length / blockSize) + 1;

        public static int GetFolderByteSize(string folder)
        {
            int size = 0;
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                size += GetFileByteSize(new FileInfo(file));
            }

            return size;
        }

        public static int GetFolderBlockSize(string folder, int blockSize)
        {
            int blocks = 0;
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                blocks += GetFileBlockSize(new FileInfo(file), blockSize);
            }

            return blocks;
        }

        /// <summary>Where the panel keeps the data of its USB and SD storage.</summary>
        public static void GetExternalStoragePath(TargetOS osType, string sourcePath, out string usbPath, out string sdPath)
        {
            usbPath = osType == TargetOS.Windows ? "external/usb" : "/mnt/usb";
            sdPath = osType == TargetOS.Windows ? "external/sd" : "/mnt/sd";
        }

        /// <summary>The transfer list shipped with the system files of an operating system (used when the kernel is not rebuilt).</summary>
        public static string GetKernelListfile(TargetOS osType) => Path.Combine(osType.ToString(), "list").Replace("\\", "/");

        /// <summary>Reads a package header (header/byte, header/block, header/file) and gives the list file it names.</summary>
        public static string GetHeader(string headerFile, out int totalSize, out int totalBlockSize)
        {
            var document = new XmlDocument();
            document.Load(headerFile);
            XmlElement header = document.DocumentElement;
            totalSize = int.Parse(header["byte"].InnerText);
            totalBlockSize = int.Parse(header["block"].InnerText);
            return header["file"].InnerText;
        }
    }
}
