/*
 * Builds the text lists and XML header that describe which files go to a target device, with their
 * sizes, destination paths and MD5 hashes, and copies folder trees on disk. Init fills static
 * tables that map each kernel file role to its per-target file name and creates the shared MD5
 * instance, so it must run before either list builder. UpdateProjectTransferList walks the folders
 * beside the project source, hashes each file, and writes an xfile plus a list file whose header
 * lines give byte and block totals per partition. UpdateKernelTransferList does the same for the
 * selected target's kernel files, adding lines that stage each file under /tmp and run it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml;
using TransferManagerInterface;


public class Packager : IDisposable
{

    /// <summary>
    /// Roles a kernel-side file can play. The per-target tables below use these as keys, and each
    /// integer value is set explicitly, from 0 to 11.
    /// </summary>
    public enum KernelFileTypes : int
    {
        bootloader = 0,
        bootdata = 1,
        rawdata = 2,
        pivot = 3,
        kernel = 4,
        updater = 5,
        updaterconfig = 6,
        thirdparty = 7,
        driverinstaller = 8,
        ipctype32 = 9,
        ipctype64 = 10,
        licensemanager = 11

    }
    /// <summary>
    /// Only suppresses finalization; it frees nothing.
    /// </summary>
    private void ReleasePackager()
    {
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Task label used in updater commands for each role. Only six roles have a label, so a lookup
    /// for any other role throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<KernelFileTypes, string> KernelFileTypeNames;
    /// <summary>
    /// Per-target tables from role to the file name expected in the kernel source folder. The
    /// device tables share every name except the bootloader and kernel image, while the Windows
    /// table lists installers, drivers, the updater config and the updater.
    /// </summary>
    public static Dictionary<KernelFileTypes, string> KernelFilesKanpai;
    public static Dictionary<KernelFileTypes, string> KernelFilesZenzai;
    public static Dictionary<KernelFileTypes, string> KernelFilesNewPuppy;
    public static Dictionary<KernelFileTypes, string> KernelFilesLT4000;
    public static Dictionary<KernelFileTypes, string> KernelFilesWindows;
    public static Dictionary<KernelFileTypes, string> KernelFilesAurora;
    /// <summary>
    /// Per-target byte limit; Windows is stored as -1, while every other target listed holds a
    /// positive value.
    /// </summary>
    public static Dictionary<TargetOS, Int32> ProjectMaxTheoricByteSize;
    /// <summary>
    /// Single MD5 instance created by Init and reused for every hash both list builders compute; it
    /// stays null until Init runs.
    /// </summary>
    private static MD5 md5hasher;



    /// <summary>
    /// Builds every table anew on each call, so a second call replaces entries rather than
    /// duplicating them. Each device table adds pivot before kernel; UpdateKernelTransferList needs
    /// its loop to handle the pivot entry first.
    /// </summary>
    public static void Init()
    {
        md5hasher = MD5.Create();
        KernelFileTypeNames = new Dictionary<KernelFileTypes, string>();
        KernelFileTypeNames.Add(KernelFileTypes.updater, "updater");
        KernelFileTypeNames.Add(KernelFileTypes.bootloader, "BOOTLOADER");
        KernelFileTypeNames.Add(KernelFileTypes.bootdata, "BOOT-DATA");
        KernelFileTypeNames.Add(KernelFileTypes.rawdata, "RAW-DATA");
        KernelFileTypeNames.Add(KernelFileTypes.pivot, "pivot");
        KernelFileTypeNames.Add(KernelFileTypes.kernel, "KERNEL");

        KernelFilesKanpai = new Dictionary<KernelFileTypes, string>();
        KernelFilesKanpai.Add(KernelFileTypes.updater, "readme");
        KernelFilesKanpai.Add(KernelFileTypes.bootloader, "BOOTLD06.SYS");
        KernelFilesKanpai.Add(KernelFileTypes.bootdata, "boot_data.img");
        KernelFilesKanpai.Add(KernelFileTypes.rawdata, "raw_data.img");
        KernelFilesKanpai.Add(KernelFileTypes.pivot, "chrootfs.sh");
        KernelFilesKanpai.Add(KernelFileTypes.kernel, "BOOTOS06.SYS");

        KernelFilesZenzai = new Dictionary<KernelFileTypes, string>();
        KernelFilesZenzai.Add(KernelFileTypes.updater, "readme");
        KernelFilesZenzai.Add(KernelFileTypes.bootloader, "BOOTLD0A.SYS");
        KernelFilesZenzai.Add(KernelFileTypes.bootdata, "boot_data.img");
        KernelFilesZenzai.Add(KernelFileTypes.rawdata, "raw_data.img");
        KernelFilesZenzai.Add(KernelFileTypes.pivot, "chrootfs.sh");
        KernelFilesZenzai.Add(KernelFileTypes.kernel, "BOOTOS0A.SYS");

        KernelFilesNewPuppy = new Dictionary<KernelFileTypes, string>();
        KernelFilesNewPuppy.Add(KernelFileTypes.updater, "readme");
        KernelFilesNewPuppy.Add(KernelFileTypes.bootloader, "BOOTLD0B.SYS");
        KernelFilesNewPuppy.Add(KernelFileTypes.bootdata, "boot_data.img");
        KernelFilesNewPuppy.Add(KernelFileTypes.rawdata, "raw_data.img");
        KernelFilesNewPuppy.Add(KernelFileTypes.pivot, "chrootfs.sh");
        KernelFilesNewPuppy.Add(KernelFileTypes.kernel, "BOOTOS0B.SYS");

        KernelFilesLT4000 = new Dictionary<KernelFileTypes, string>();
        KernelFilesLT4000.Add(KernelFileTypes.updater, "readme");
        KernelFilesLT4000.Add(KernelFileTypes.bootloader, "BOOTLD.SYS");
        KernelFilesLT4000.Add(KernelFileTypes.bootdata, "boot_data.img");
        KernelFilesLT4000.Add(KernelFileTypes.rawdata, "raw_data.img");
        KernelFilesLT4000.Add(KernelFileTypes.pivot, "chrootfs.sh");
        KernelFilesLT4000.Add(KernelFileTypes.kernel, "BOOTOS.SYS");

        KernelFilesAurora = new Dictionary<KernelFileTypes, string>();
        KernelFilesAurora.Add(KernelFileTypes.updater, "readme");
        KernelFilesAurora.Add(KernelFileTypes.bootloader, "BOOTLD0C.SYS");
        KernelFilesAurora.Add(KernelFileTypes.bootdata, "boot_data.img");
        KernelFilesAurora.Add(KernelFileTypes.rawdata, "raw_data.img");
        KernelFilesAurora.Add(KernelFileTypes.pivot, "chrootfs.sh");
        KernelFilesAurora.Add(KernelFileTypes.kernel, "BOOTOS0C.SYS");

        KernelFilesWindows = new Dictionary<KernelFileTypes, string>();
        KernelFilesWindows.Add(KernelFileTypes.thirdparty, "vcredist_x86.exe");
        KernelFilesWindows.Add(KernelFileTypes.driverinstaller, "DriverInstaller.exe");
        KernelFilesWindows.Add(KernelFileTypes.ipctype32, "IPCType_Imagine32.sys");
        KernelFilesWindows.Add(KernelFileTypes.ipctype64, "IPCType_Imagine64.sys");
        KernelFilesWindows.Add(KernelFileTypes.licensemanager, "LicenseManagerSetup.exe");
        KernelFilesWindows.Add(KernelFileTypes.updaterconfig, "upgradetarget.lst");
        KernelFilesWindows.Add(KernelFileTypes.updater, "Updater.exe");

        ProjectMaxTheoricByteSize = new Dictionary<TargetOS, int>();
        ProjectMaxTheoricByteSize.Add(TargetOS.KanpaiOS, 30408704);
        ProjectMaxTheoricByteSize.Add(TargetOS.ZenzaiOS, 268435456);
        ProjectMaxTheoricByteSize.Add(TargetOS.NewPuppyOS, 30408704);
        ProjectMaxTheoricByteSize.Add(TargetOS.Windows, -1);
        ProjectMaxTheoricByteSize.Add(TargetOS.LT4000, 30408704);
        ProjectMaxTheoricByteSize.Add(TargetOS.Aurora, 30408704);
    }

    /// <summary>
    /// Copies the files of sourceFolder into destFolder and, when recursive is set, recreates each
    /// subfolder under destFolder and recurses into it. Returns the code SYS00015 when either
    /// folder is missing, and an empty string otherwise. Codes from nested calls are discarded, and
    /// Directory.CreateDirectory makes the nested destination exist before the nested existence
    /// check runs.
    /// </summary>
    public static string CopyAndAssembleFiles(string sourceFolder, string destFolder, [MarshalAs(UnmanagedType.U1)] bool overwrite, [MarshalAs(UnmanagedType.U1)] bool recursive)
    {
        DirectoryInfo d = new DirectoryInfo(sourceFolder);
        if (!d.Exists)
            return "SYS00015";
        var tmpf = new DirectoryInfo(destFolder);
        if (!tmpf.Exists)
            return "SYS00015";
        var files = d.GetFiles();
        for (int i = 0; i < files.Length; i++)
        {
            // CopyTo throws when the target file exists and overwrite is false, and any failure
            // is ignored, so existing files then stay untouched.
            try { files[i].CopyTo(Path.Combine(destFolder, files[i].Name), overwrite); }
            catch (Exception e) { }
        }
        if (recursive)
            foreach (var sub in d.GetDirectories())
                CopyAndAssembleFiles(sub.FullName, Directory.CreateDirectory(Path.Combine(destFolder, sub.Name)).FullName, overwrite, recursive);

        return string.Empty;
    }



    /// <summary>
    /// Ignores all its arguments and returns an empty string.
    /// </summary>
    public static string CreateBackupFile(TargetInfo targetInfo, string tempPath, string appPath, string systemPath, string kernelPath)
    {
        return string.Empty;
    }

    private void FinalizePackager()
    {

    }

    /// <summary>
    /// Writes the xfile into sourcePath and the list file into outputPath, then returns the list
    /// file path with forward slashes. Both files are deleted first, so a stale copy is neither
    /// picked up by the folder walk below nor appended to.
    /// </summary>
    private static string UpdateProjectTransferList(TargetOS osType, string sourcePath, string outputPath, string userTempPath, [MarshalAs(UnmanagedType.U1)] bool includeSystem, [MarshalAs(UnmanagedType.U1)] bool includeKernel, string systemList, string kernelList, string systemHeader, string kernelHeader, string addedDataPath)
    {
        string fpath = string.Empty;
        string strCombine = null;
        string strCombineSD = null;
        // form project filelist
        string externalUSBStr = string.Empty;
        string externalSDStr = string.Empty;
        List<string> externalUSB = new List<string>();
        List<string> externalSD = new List<string>();
        List<string> application = new List<string>();
        List<string> data = new List<string>();
        string projectListFile = Path.Combine(outputPath, "list").Replace("\\", "/");
        string projectXfilePath = Path.Combine(sourcePath, "xfile");
        Int32 blockSize = Helper.GetTargetBlockSize(osType);
        strCombine = string.Empty;
        strCombineSD = string.Empty;
        string externalUSBHeader = string.Empty;
        string externalSDHeader = string.Empty;
        // Placeholder header line with zero bytes and zero blocks, kept when the system or kernel
        // part is not included.
        string strEmpty = "0,0,\r\n";
        string systemHeaderTxt = strEmpty;
        string kernelHeaderTxt = strEmpty;
        // Fills strCombine and strCombineSD with the on-target roots for USB and SD content; they
        // prefix the external entries below.
        Helper.GetExternalStoragePath(osType, sourcePath, out strCombine, out strCombineSD);

        if (File.Exists(projectListFile))
            File.Delete(projectListFile);
        if (File.Exists(projectXfilePath))
            File.Delete(projectXfilePath);
        // Each header line has the form bytes,blocks,target path and ends with a newline, so
        // headers can be concatenated directly.
        string applicationHeader = string.Format("{0},{1},{2}", Helper.GetFolderByteSize(sourcePath), Helper.GetFolderBlockSize(sourcePath, blockSize), "./") + Environment.NewLine;

        string path = Path.Combine(Directory.GetParent(sourcePath).ToString(), "external\\usb");
        // An external header and its root entry are added only when the folder beside sourcePath
        // holds at least one file or subfolder. Otherwise the header stays empty and contributes
        // no line, so the number of header lines varies.
        if (Directory.Exists(path) && (Directory.GetFiles(path).Length > 0 || Directory.GetDirectories(path).Length > 0))
        {
            externalUSBHeader = string.Format("{0},{1},{2}", Helper.GetFolderByteSize(path), Helper.GetFolderBlockSize(path, blockSize), strCombine.Replace("\\", "/")) + Environment.NewLine;
            externalUSB.Add(strCombine);
        }
        path = Path.Combine(Directory.GetParent(sourcePath).ToString(), "external\\sd");
        if (Directory.Exists(path) && (Directory.GetFiles(path).Length > 0 || Directory.GetDirectories(path).Length > 0))
        {
            externalSDHeader = string.Format("{0},{1},{2}", Helper.GetFolderByteSize(path), Helper.GetFolderBlockSize(path, blockSize), strCombineSD.Replace("\\", "/")) + Environment.NewLine;
            externalSD.Add(strCombineSD);
        }
        if (includeSystem)
        {
            // GetHeader returns the path part and reports the totals through its out parameters,
            // which are then placed in front of it.
            systemHeaderTxt = Helper.GetHeader(systemHeader, out var totalSize, out var totalBlockSize);
            systemHeaderTxt = string.Format("{0},{1},{2}", totalSize, totalBlockSize, systemHeaderTxt) + Environment.NewLine;
        }
        if (includeKernel)
        {
            kernelHeaderTxt = Helper.GetHeader(kernelHeader, out var totalSize, out var totalBlockSize);

            kernelHeaderTxt = string.Format("{0},{1},{2}", totalSize, totalBlockSize, kernelHeaderTxt) + Environment.NewLine;
        }

        // The application section always starts with a ./ entry for the project root.
        application.Add("./");

        var levelConf = string.Empty;
        // Walks every folder beside sourcePath, sourcePath included, and every file below each
        // one; the list file itself is skipped by its path.
        foreach (var folder in Directory.GetDirectories(Directory.GetParent(sourcePath).ToString()))
        {
            string externalFolder;
            string listAdd;
            string itemName;
            var total = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);
            foreach (var item in total)
            {
                var fileInfo = new FileInfo(item);
                string fileHash = string.Empty;
                if (!fileInfo.FullName.EndsWith(projectListFile))
                {
                    // Hash is MD5 as lowercase hex with the dashes removed.
                    using (FileStream fileStream = File.OpenRead(fileInfo.FullName))
                        fileHash = BitConverter.ToString(md5hasher.ComputeHash(fileStream)).Replace("-", string.Empty).ToLower();

                    var fUri = new Uri(fileInfo.FullName);

                    if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        sourcePath += Path.DirectorySeparatorChar;
                    // The base Uri has no trailing separator, so the relative path keeps the
                    // walked folder's own name as its first segment. For example, a file under the
                    // data folder gives data/img/a.png.
                    fpath = Uri.UnescapeDataString(new Uri(folder).MakeRelativeUri(fUri).ToString());
                    // multi partition support
                    if (fileInfo.FullName.Contains("external\\usb"))
                    {
                        externalFolder = "external\\usb";
                        fpath = fpath.Replace(externalFolder.Replace("\\", "/"), string.Empty);
                        if (Path.IsPathRooted(fpath))
                        {
                            fpath = fpath.Substring(Path.GetPathRoot(fpath).Length);
                        }
                        fpath = Path.Combine(strCombine, "external", fpath).Replace("\\", "/");
                        listAdd = string.Format("{0},{1},{2}", fpath, fileInfo.Length.ToString(), fileHash);
                        data.Add(",".ToString() + listAdd);
                        itemName = fileInfo.FullName.Replace("\\", "/") + ",".ToString() + listAdd;
                        externalUSB.Add(itemName);
                        continue;

                    }
                    else if (fileInfo.FullName.Contains("external\\sd"))
                    {
                        externalFolder = "external\\sd";
                        fpath = fpath.Replace(externalFolder.Replace("\\", "/"), string.Empty);
                        if (Path.IsPathRooted(fpath))
                        {
                            fpath = fpath.Substring(Path.GetPathRoot(fpath).Length);
                        }
                        fpath = Path.Combine(strCombineSD, "external", fpath).Replace("\\", "/");
                        listAdd = string.Format("{0},{1},{2}", fpath, fileInfo.Length.ToString(), fileHash);
                        data.Add(",".ToString() + listAdd);
                        itemName = fileInfo.FullName.Replace("\\", "/") + ",".ToString() + listAdd;
                        externalSD.Add(itemName);
                        continue;
                    }

                    // fix a really stupid fs path
                    if (fpath.StartsWith("data"))
                        fpath = (addedDataPath + fpath.Substring("data".Length)).Replace("\\", "/");

                    // Each xfile line is ,path,length,hash; each list line puts the local full
                    // path in front of the same fields.
                    listAdd = string.Format("{0},{1},{2}", fpath, fileInfo.Length.ToString(), fileHash);

                    data.Add(",".ToString() + listAdd);

                    itemName = fileInfo.FullName.Replace("\\", "/") + ",".ToString() + listAdd;
                    // level.conf is held back rather than listed in place; when several are found,
                    // the last one seen is kept.
                    if (fileInfo.FullName.EndsWith("level.conf"))
                        levelConf = itemName;
                    else
                        application.Add(itemName);
                }
            }
        }
        // Added after every other application entry; when no level.conf was found, this empty
        // string becomes a blank line.
        application.Add(levelConf);

        string xfilePath = new DirectoryInfo(projectXfilePath).FullName.Replace("\\", "/");
        // The xfile begins with the application header, zero headers in the system and kernel
        // slots, and any external headers. The list file instead carries the real system and
        // kernel headers.
        data.Insert(0, string.Concat(new string[] { applicationHeader, strEmpty, strEmpty, externalUSBHeader, externalSDHeader }));
        File.WriteAllLines(xfilePath, data);
        // The xfile is hashed only after it is written; its entry maps it to application/xfile on
        // the target.
        string xfileHash;
        using (FileStream fileStreamXfile = File.OpenRead(xfilePath))
        {
            xfileHash = BitConverter.ToString(md5hasher.ComputeHash(fileStreamXfile));
            xfileHash = xfileHash.Replace("-", string.Empty).ToLower();
        }
        FileInfo fileInfoXfile = new FileInfo(xfilePath);
        application.Add(string.Format("{0},{1},{2},{3}", xfilePath, Path.Combine("application", fileInfoXfile.Name).Replace("\\", "/"), fileInfoXfile.Length.ToString(), xfileHash));
        string[] headerLines = new string[] { applicationHeader, systemHeaderTxt, kernelHeaderTxt, externalUSBHeader, externalSDHeader };
        // List file layout: the header lines, then the application section, then the USB and SD
        // sections.
        File.AppendAllText(projectListFile, string.Concat(headerLines));
        File.AppendAllLines(projectListFile, application);
        File.AppendAllLines(projectListFile, externalUSB);
        File.AppendAllLines(projectListFile, externalSD);
        return projectListFile;
    }

    /// <summary>
    /// When isBuilt is false, returns the default kernel list path from Helper untouched and leaves
    /// headerFile empty. Otherwise writes a fresh list and kheader.xml into userTempPath and
    /// returns that list path.
    /// </summary>
    private static string UpdateKernelTransferList(TargetOS osType, [MarshalAs(UnmanagedType.U1)] bool isBuilt, string sourcePath, string userTempPath, out string headerFile)
    {
        Dictionary<KernelFileTypes, string> kernelFileNames = null;
        // form a kernel update filelist    
        string kernelListFile = Helper.GetKernelListfile(osType);
        headerFile = string.Empty;
        List<string> kernFiles = new List<string>();
        // Picks the role-to-file table for five targets; any other target leaves it null.
        switch (osType)
        {
            case TargetOS.KanpaiOS:
                kernelFileNames = KernelFilesKanpai;
                break;
            case TargetOS.ZenzaiOS:
                kernelFileNames = KernelFilesZenzai;
                break;
            case TargetOS.NewPuppyOS:
                kernelFileNames = KernelFilesNewPuppy;
                break;
            case TargetOS.Windows:
                kernelFileNames = KernelFilesWindows;
                break;
            case TargetOS.Aurora:
                kernelFileNames = KernelFilesAurora;
                break;
        }
        if (isBuilt)
        {
            kernelListFile = Path.Combine(userTempPath, "list").Replace("\\", "/");
            if (File.Exists(kernelListFile))
                File.Delete(kernelListFile);
            // kernel files
            Int32 kernelSize = 0;
            Int32 kernelBlockSize = 0;
            Int32 blockSize = Helper.GetTargetBlockSize(osType);
            string remountCommand = string.Empty;
            foreach (var kv in kernelFileNames)
            {
                string filepath = Path.Combine(sourcePath, kv.Value);
                if (File.Exists(filepath))
                {
                    var fileInfo = new FileInfo(filepath);
                    kernelSize += Helper.GetFileByteSize(fileInfo);
                    kernelBlockSize += Helper.GetFileBlockSize(fileInfo, blockSize);
                    if (!fileInfo.FullName.EndsWith(kernelListFile))
                    {
                        string fileHash = string.Empty;
                        using (FileStream fileStream = File.OpenRead(fileInfo.FullName))
                        {
                            fileHash = BitConverter.ToString(md5hasher.ComputeHash(fileStream)).Replace("-", string.Empty).ToLower();
                        }
                        if (kernelFileNames != null)
                        {
                            // Every existing file gets a line copying it to /tmp on the target:
                            // local path, staged path, length, hash.
                            string stagedPath = Path.Combine("/tmp", fileInfo.Name).Replace("\\", "/");
                            kernFiles.Add(string.Format("{0},{1},{2},{3}", fileInfo.FullName.Replace("\\", "/"), stagedPath, fileInfo.Length.ToString(), fileHash));
                            string cfgName;
                            switch (kv.Key)
                            {
                                // Except on Zenzai, the pivot line, e.g.
                                // /tmp/chrootfs.sh,KERNEL,240, is only remembered and is written
                                // at the kernel entry. Zenzai writes /tmp/chrootfs.sh,remount,240
                                // at once and adds nothing at the kernel entry. If no pivot file
                                // exists, the kernel entry adds an empty line.
                                case KernelFileTypes.pivot:
                                    remountCommand = string.Format("{0},{1},{2}", stagedPath, KernelFileTypeNames[KernelFileTypes.kernel], "240");
                                    if (osType == TargetOS.ZenzaiOS)
                                    {
                                        remountCommand = string.Format("{0},{1},{2}", stagedPath, "remount", "240");
                                        kernFiles.Add(remountCommand);
                                    }
                                    break;
                                // On Windows the updater also gets a run line Updater.exe,,150; on
                                // device targets the readme gets only its staging line.
                                case KernelFileTypes.updater:
                                    if (osType == TargetOS.Windows)
                                    {
                                        cfgName = kernelFileNames[KernelFileTypes.updater];
                                        kernFiles.Add(string.Format("{0},{1},{2}", cfgName.Replace("\\", "/"), string.Empty, "150"));
                                    }
                                    break;
                                // Windows roles other than the updater get only the staging line.
                                default:
                                    if (osType == TargetOS.Windows)
                                        break;
                                    // Other device roles get a line that runs the staged updater
                                    // script on the staged file with its task label, leaving the
                                    // third field empty. For example, a Kanpai bootloader gives
                                    // /tmp/readme,/tmp/BOOTLD06.SYS BOOTLOADER,
                                    var taskName = KernelFileTypeNames[kv.Key];
                                    var updaterScriptName = kernelFileNames[KernelFileTypes.updater];
                                    if (kv.Key == KernelFileTypes.kernel)
                                    {
                                        if (osType != TargetOS.ZenzaiOS)
                                            kernFiles.Add(remountCommand);
                                    }
                                    else
                                        kernFiles.Add(string.Format("{0},{1},{2}", Path.Combine("/tmp", updaterScriptName).Replace("\\", "/"), string.Concat(stagedPath, " ", taskName), string.Empty));
                                    break;
                            }
                        }
                    }
                }
            }

            var xmlDoc = new XmlDocument();
            var header = xmlDoc.CreateElement("header");
            var size = xmlDoc.CreateElement("byte");
            int totalSize = kernelSize;
            size.InnerText = totalSize.ToString();
            header.AppendChild(size);
            var block = xmlDoc.CreateElement("block");
            block.InnerText = kernelBlockSize.ToString();
            header.AppendChild(block);
            var file = xmlDoc.CreateElement("file");
            file.InnerText = kernelListFile.Replace("\\", "/");
            header.AppendChild(file);
            xmlDoc.AppendChild(header);
            headerFile = Path.Combine(userTempPath, "kheader.xml");
            // An existing header is deleted before saving. Otherwise the temp folder is created if
            // absent, which also gives the list file below a folder to be written into.
            if (File.Exists(headerFile))
                File.Delete(headerFile);
            else if (!Directory.Exists(userTempPath))
                Directory.CreateDirectory(userTempPath);
            xmlDoc.Save(headerFile);
            // The list was deleted earlier, so appending writes it afresh.
            File.AppendAllLines(kernelListFile, kernFiles);
        }

        return kernelListFile;

    }

    /// <summary>
    /// Ignores its inputs, sets headerFile to empty and returns an empty path.
    /// </summary>
    private static string UpdateSystemTransferListWithTML(TargetOS osType, [MarshalAs(UnmanagedType.U1)] bool isBuilt, string sourcePath, string userTempPath, out string headerFile)
    {
        headerFile = string.Empty;

        return "";
    }
    /// <summary>
    /// Disposal releases nothing; both overloads only suppress finalization, and the static hasher
    /// and tables stay in place for other callers.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            GC.SuppressFinalize(this);
        }
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
