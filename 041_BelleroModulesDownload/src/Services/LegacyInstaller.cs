/*
 * Installs a set of boot images on a connected target through a shared transfer core. The
 * constructor picks file names for the target OS and brand, finds their folders in runtimePath.xml
 * in the current directory, and reads every image into memory before any connection is made. A
 * caller then uses ConnectTarget to log in and read the protect flag, UnprotectTarget when that
 * call returned 5, and SwitchSystem to check the board ID, send the images in a fixed order and
 * wait for the reboot. Each step returns a uint status that the code treats as success only when
 * it is 0. Progress goes out through TransferSwitchProgressEvent as a percentage of
 * SWITCHNUMSTEPS.
 */
namespace Bellero.Modules.Download.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Threading;
    using System.Xml;
    using Defines;
    using Events;
    using Helpers;
    using Logging.Services;
    using TransferCoreDotNETInterface;
    using TransferManagerInterface;
    using Utilities;

    /// <summary>
    /// LOAD06.SYS用の実行モジュールソース
    /// </summary>
    [CoverageExclude("This needs physical connection to target")]
    internal class LegacyInstaller
    {
        /// <summary>
        /// Defines the KernelFileTypes
        /// </summary>
        private enum KernelFileTypes
        {
            /// <summary>
            /// Defines the XLOADER
            /// </summary>
            XLOADER,

            /// <summary>
            /// Defines the BOOTLOADER
            /// </summary>
            BOOTLOADER,

            /// <summary>
            /// Defines the BOOTDATA
            /// </summary>
            BOOTDATA,

            /// <summary>
            /// Defines the RAWDATA
            /// </summary>
            RAWDATA,

            /// <summary>
            /// Defines the KERNEL
            /// </summary>
            KERNEL,

            /// <summary>
            /// Defines the ILOADER_SE
            /// </summary>
            ILOADER_SE,

            /// <summary>
            /// Defines the ILOADER_PF
            /// </summary>
            ILOADER_PF,
        }

        /// <summary>
        /// ファイルの場所格納定義（カンパイ、Firex3.0）
        /// </summary>
        private static readonly Dictionary<KernelFileTypes, string> KernelFilesKanpai = new Dictionary<KernelFileTypes, string>
        {
            { KernelFileTypes.XLOADER, "XLOAD06.SYS" },
            { KernelFileTypes.ILOADER_SE, "ImagineLoader.dlm" },
            { KernelFileTypes.ILOADER_PF, "IMG4X0X.PLD" },
            { KernelFileTypes.BOOTLOADER, "BOOTLD06.SYS" },
            { KernelFileTypes.BOOTDATA, "boot_data.img" },
            { KernelFileTypes.RAWDATA, "raw_data.img" },
            { KernelFileTypes.KERNEL, "BOOTOS06.SYS" },
        };

        /// <summary>
        /// ファイルの場所格納定義（ペポロ）
        /// </summary>
        private static readonly Dictionary<KernelFileTypes, string> KernelFilesNewPuppy = new Dictionary<KernelFileTypes, string>
        {
            { KernelFileTypes.XLOADER, "XLOAD0B.SYS" },
            { KernelFileTypes.ILOADER_SE, "ImagineLoader.dlm" },
            { KernelFileTypes.ILOADER_PF, "IMG411X.PLD" },
            { KernelFileTypes.BOOTLOADER, "BOOTLD0B.SYS" },
            { KernelFileTypes.BOOTDATA, "boot_data.img" },
            { KernelFileTypes.RAWDATA, "raw_data.img" },
            { KernelFileTypes.KERNEL, "BOOTOS0B.SYS" },
        };

        /// <summary>
        /// ファイルの場所格納定義（ズエザイ）
        /// </summary>
        private static readonly Dictionary<KernelFileTypes, string> KernelFilesZenzai = new Dictionary<KernelFileTypes, string>
        {
            { KernelFileTypes.ILOADER_SE, "ImagineLoader.dlm" },
            { KernelFileTypes.ILOADER_PF, "IMG5B10L.PLD" },
            { KernelFileTypes.BOOTLOADER, "BOOTLD0A.SYS" },
            { KernelFileTypes.BOOTDATA, "boot_data.img" },
            { KernelFileTypes.RAWDATA, "raw_data.img" },
            { KernelFileTypes.KERNEL, "BOOTOS0A.SYS" },
        };

        /// <summary>
        /// CONFIGURATIONPATH
        /// </summary>
        protected const string CONFIGURATIONPATH = "runtimePath.xml";

        /// <summary>
        /// REBOOTWAITMS
        /// </summary>
        protected const int REBOOTWAITMS = 10000;

        /// <summary>
        /// REBOOTWAITMSPUPPY
        /// </summary>
        protected const int REBOOTWAITMSPUPPY = 20000;

        /// <summary>
        /// LEGACYTCPPORT
        /// </summary>
        private const ushort LEGACYTCPPORT = 21;

        /// <summary>
        /// LEGACYUSBTYPE
        /// </summary>
        private const ushort LEGACYUSBTYPE = 0;

        /// <summary>
        /// LEGACYTCPPASSV
        /// </summary>
        private const bool LEGACYTCPPASSV = false;

        /// <summary>
        /// _bootDataBuffer
        /// </summary>
        protected byte[] _bootDataBuffer;

        /// <summary>
        /// _bootLoader
        /// </summary>
        protected byte[] _bootLoaderBuffer;

        /// <summary>
        /// _core
        /// </summary>
        protected ITransferCoreDotNET _core;

        /// <summary>
        /// _kernel
        /// </summary>
        protected byte[] _linuxKernelBuffer;

        /// <summary>
        /// _rawData
        /// </summary>
        protected byte[] _rawDataBuffer;

        /// <summary>
        /// _rootFs
        /// </summary>
        protected byte[] _rootFsBuffer;

        /// <summary>
        /// _updateProgram
        /// </summary>
        protected byte[] _updateProgramBuffer;

        /// <summary>
        /// _xloader
        /// </summary>
        protected byte[] _xloaderBuffer;

        /// <summary>
        /// SWITCHNUMSTEPS
        /// </summary>
        protected double SWITCHNUMSTEPS;

        /// <summary>
        /// _alternateFileSystemPath
        /// </summary>
        private string _alternateFileSystemPath;

        /// <summary>
        /// _bootdata
        /// </summary>
        private string _bootdata;

        /// <summary>
        /// _bootLoader
        /// </summary>
        private string _bootloader;

        /// <summary>
        /// _filSystem
        /// </summary>
        private string _fileSystemPath;

        /// <summary>
        /// _isProtected
        /// </summary>
        private bool _isProtected;

        /// <summary>
        /// _kernel
        /// </summary>
        private string _kernel;

        /// <summary>
        /// _localTempPath
        /// </summary>
        private string _localTempPath;

        /// <summary>
        /// _rawData
        /// </summary>
        private string _rawdata;

        /// <summary>
        /// _retval
        /// </summary>
        private uint _retval;

        /// <summary>
        /// Target Model
        /// </summary>
        private string _targetName;

        /// <summary>
        /// OSの種類
        /// </summary>
        private TargetModelsHelper.TargetOS _targetOS;

        /// <summary>
        /// _updateProgram
        /// </summary>
        private string _updateProgram;

        /// <summary>
        /// _usbtype
        /// </summary>
        private ushort _usbtype;

        /// <summary>
        /// _xloader
        /// </summary>
        private string _xloader;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyInstaller"/> class.
        /// コンストラクター
        /// </summary>
        /// <param name="brandName">The brandName<see cref="string"/></param>
        /// <param name="os">The os<see cref="TargetModelsHelper.TargetOS"/></param>
        /// <param name="targetName">The targetName<see cref="string"/></param>
        public LegacyInstaller(string brandName, TargetModelsHelper.TargetOS os, string targetName)
        {
            // The order of these steps matters. _fileSystemPath and the file names must be set
            // before ReadTransferModules reads the files. _localTempPath and _bootdata must be set
            // before CheckBuiltKernelFiles, which uses both.
            _targetOS = os;
            _targetName = targetName;
            _fileSystemPath = GetSystemPath(os);
            // The value is 11 by default. The switch below raises it to 13 for KANPAI and to 12
            // for NPUPPY.
            SWITCHNUMSTEPS = 11;
            Dictionary<KernelFileTypes, string> kernelFiles;
            // Only the KANPAI and NPUPPY tables have an XLOADER entry, so _xloader is looked up
            // only in those branches. Every other OS uses the Zenzai table and leaves _xloader
            // null. ReadTransferModules and SwitchSystem use the X-loader only for those two OS
            // values.
            switch (os)
            {
                case TargetModelsHelper.TargetOS.KANPAI:
                    kernelFiles = KernelFilesKanpai;
                    _xloader = kernelFiles[KernelFileTypes.XLOADER];
                    SWITCHNUMSTEPS = 13;
                    break;
                case TargetModelsHelper.TargetOS.NPUPPY:
                    kernelFiles = KernelFilesNewPuppy;
                    _xloader = kernelFiles[KernelFileTypes.XLOADER];
                    SWITCHNUMSTEPS = 12;
                    break;
                default:
                    kernelFiles = KernelFilesZenzai;
                    break;
            }

            // The brand comparison ignores case. Only PeltetroBrandName selects the ILOADER_PF
            // update program; any other brand, including null, gets ILOADER_SE.
            if (string.Compare(brandName, ProjectConfiguration.PeltetroBrandName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                _updateProgram = kernelFiles[KernelFileTypes.ILOADER_PF];
            }
            else
            {
                _updateProgram = kernelFiles[KernelFileTypes.ILOADER_SE];
            }

            // These four names exist in all three tables, so these lookups cannot throw for any
            // OS.
            _bootloader = kernelFiles[KernelFileTypes.BOOTLOADER];
            _bootdata = kernelFiles[KernelFileTypes.BOOTDATA];
            _rawdata = kernelFiles[KernelFileTypes.RAWDATA];
            _kernel = kernelFiles[KernelFileTypes.KERNEL];

            // This is set through the type name, so the value is shared with every other user of
            // TargetModelsHelper, not only this instance.
            TargetModelsHelper.BrandName = brandName;
            // The cache subfolder is the brand-specific path with its first character removed.
            // ImagineBrandName selects the Zallanex path; every other brand selects the Peltetro
            // path. brandName is upper-cased here, so a null brandName throws.
            _localTempPath = Path.Combine(Bellero.SharedInterfaces.Helper.ProjectCachePathHelper.GetProjectCacheRootPath(), brandName.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == ProjectConfiguration.ImagineBrandName ? ProjectConfiguration.ZallanexBrandSpecificPath.Substring(1) : ProjectConfiguration.PeltetroBrandSpecificPath.Substring(1));
            // The core comes from a shared provider. If loading the images fails later, only this
            // instance's reference is cleared.
            _core = TransferManagerInstanceProvider.TransferCore;
            // Boot data may come from a folder of generated files. When no such folder qualifies,
            // the result is empty and boot data is read from the same folder as the other images.
            _alternateFileSystemPath = CheckBuiltKernelFiles();
            if (string.IsNullOrEmpty(_alternateFileSystemPath))
            {
                _alternateFileSystemPath = _fileSystemPath;
            }

            // If any image file is missing, _core is cleared and the constructor does not throw.
            // ConnectTarget then returns 1 instead of logging in.
            if (!ReadTransferModules())
            {
                _core = null;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="LegacyInstaller"/> class.
        /// </summary>
        ~LegacyInstaller()
        {
            // This only drops the reference. It does not log out from the core.
            _core = null;
        }

        /// <summary>
        /// Defines the TransferSwitchProgressEvent
        /// </summary>
        public event EventHandler<CommunicationEventArgs> TransferSwitchProgressEvent;

        /// <summary>
        /// The ConnectTarget
        /// </summary>
        /// <param name="connectType">The connectType<see cref="TransferTypes"/></param>
        /// <param name="ipAddress">The ipAddress<see cref="IPAddress"/></param>
        /// <param name="targetName">The targetName<see cref="string"/></param>
        /// <param name="os">The os<see cref="TargetModelsHelper.TargetOS"/></param>
        /// <returns>The <see cref="uint"/></returns>
        public uint ConnectTarget(TransferTypes connectType, IPAddress ipAddress, string targetName, TargetModelsHelper.TargetOS os)
        {
            // This returns 1 when the constructor could not load every image file.
            if (_core == null)
            {
                return 1;
            }

            // _usbtype is 1 for KANPAI and NPUPPY and 0 for every other OS. Only the serial login
            // below uses it.
            _usbtype = 0;
            if (os == TargetModelsHelper.TargetOS.KANPAI || os == TargetModelsHelper.TargetOS.NPUPPY)
            {
                _usbtype = 1;
            }

            // Tcp logs in to the address on port 21 with passive mode off, and Serial logs in with
            // _usbtype. CS and every other type return 4 without trying to log in.
            switch (connectType)
            {
                case TransferTypes.Tcp:
                    _retval = Login(ipAddress);
                    if (_retval != 0)
                    {
                        return _retval;
                    }

                    break;
                case TransferTypes.Serial:
                    _retval = Login(_usbtype);
                    if (_retval != 0)
                    {
                        return _retval;
                    }

                    break;
                case TransferTypes.CS:
                    return 4;
                default:
                    return 4;
            }

            // Once logged in, a failed protect query logs out before its code is returned.
            _retval = IsProtect(out _isProtected);
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            // A protected target gives 5, but the session stays open so that UnprotectTarget can
            // run next. That method decides what to do from _isProtected.
            if (_isProtected)
            {
                _retval = 5;
            }

            return _retval;
        }

        /// <summary>
        /// The DisconnectTarget
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        public uint DisconnectTarget()
        {
            // Returns 1 when the core reference was cleared, otherwise the core's logout status.
            return Logout();
        }

        /// <summary>
        /// The SwitchSystem
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        public uint SwitchSystem()
        {
            // Call this only after ConnectTarget has succeeded, because these steps call _core
            // directly, without the null check that the login helpers use. The order is fixed:
            // board check, update program, hardware check on KANPAI, init, X-loader on KANPAI and
            // NPUPPY, boot loader, boot data, raw data, root file system, kernel, logout, then the
            // reboot wait.
            double counter = 0;
            ulong machineID = 0;
            bool isValid = false;
            _retval = GetMachineID(out machineID);
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            // The board is accepted when the machine ID equals the base board ID for the target
            // name. In addition, one specific reported machine ID is accepted for either of two
            // target board IDs. Any other mismatch logs out and returns 3.
            ulong targetBoardId = TargetModelsHelper.GetTargetBaseBoardID(_targetName);
            if (machineID == targetBoardId)
            {
                isValid = true;
            }
            else if (machineID == 134482560 && (targetBoardId == 137104000 || targetBoardId == 137366144))
            {
                isValid = true;
            }

            if (!isValid)
            {
                Logout();
                _retval = 3;
                return _retval;
            }

            // Each tick reports counter / SWITCHNUMSTEPS * 100. For example, with 11 steps the
            // first tick reports 1 / 11 * 100, about 9.09.
            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            _retval = TransferUpdateProgram();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);
            // The hardware check runs only on KANPAI. Any non-zero result stops the switch,
            // including 8 and 153 from GetHardwareInformation.
            if (_targetOS == TargetModelsHelper.TargetOS.KANPAI)
            {
                _retval = GetHardwareInformation();
                if (_retval != 0)
                {
                    Logout();
                    return _retval;
                }
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            _retval = TranferInit();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            // The X-loader is sent only for KANPAI and NPUPPY. It shares a single progress tick
            // with the boot loader that follows.
            if (_targetOS == TargetModelsHelper.TargetOS.KANPAI || _targetOS == TargetModelsHelper.TargetOS.NPUPPY)
            {
                _retval = TransferXLoader();
                if (_retval != 0)
                {
                    Logout();
                    return _retval;
                }
            }

            _retval = TransferBootLoader();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            _retval = TransferBootData();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            _retval = TransferRawData();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            // The root file system and the kernel both come from the kernel file, but the root
            // file system is sent first.
            _retval = TransferRootFs();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            _retval = TransferLinuxKernel();
            if (_retval != 0)
            {
                Logout();
                return _retval;
            }

            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            // From here a failure no longer stops the run. WaitReboot overwrites the logout result
            // and returns 0, so a run that has sent the kernel returns 0.
            _retval = Logout();
            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);
            _retval = WaitReboot();
            counter++;
            RaiseSwitchProgressEvent(counter / SWITCHNUMSTEPS * 100);

            return _retval;
        }

        /// <summary>
        /// The UnprotectTarget
        /// </summary>
        /// <param name="username">The username<see cref="string"/></param>
        /// <param name="password">The password<see cref="SecureString"/></param>
        /// <param name="loginRequired">The loginRequired<see cref="bool"/></param>
        /// <returns>The <see cref="uint"/></returns>
        public uint UnprotectTarget(string username, SecureString password, bool loginRequired)
        {
            // This relies on _isProtected from the last ConnectTarget. When the target was not
            // protected, nothing is sent and 0 is returned.
            if (_isProtected)
            {
                if (loginRequired)
                {
                    // When a login is required, a null or empty username returns 5 without
                    // contacting the core.
                    if (!string.IsNullOrEmpty(username))
                    {
                        _retval = Unprotect(username, password);
                    }
                    else
                    {
                        _retval = 5;
                    }
                }
                else
                {
                    // When no login is required, an empty user name is sent together with the
                    // password.
                    _retval = Unprotect(string.Empty, password);
                }
            }
            else
            {
                _retval = 0;
            }

            return _retval;
        }

        /// <summary>
        /// The GetHardwareInformation
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint GetHardwareInformation()
        {
            // Only the SystemID and HWRev entries are used. A failed query, or a missing entry,
            // returns 0xFFFFFFFF.
            IDictionary<string, ushort> asicInfo;
            uint ret = _core.GetHardwareInformation(out asicInfo);
            if (ret != 0 || !asicInfo.ContainsKey("SystemID") || !asicInfo.ContainsKey("HWRev"))
            {
                return 0xFFFFFFFF;
            }

            bool isHardwareSupporting;
            ushort revision = asicInfo["HWRev"];
            // HWRev 0, 1 or 2 counts as supported. A higher revision sets the result to 8 before
            // the SystemID check.
            if (revision <= 2)
            {
                isHardwareSupporting = true;
            }
            else
            {
                isHardwareSupporting = false;
                ret = 8;
            }

            // Bits 2 to 4 of SystemID pick the result, because 0x1C is binary 11100. 0x00 gives 8
            // when supported and 153 otherwise, 0x1C always gives 153, and 0x14 or 0x18 give 153
            // only when unsupported. Any other masked value keeps ret, which is 0 when supported
            // and 8 when not. Example: SystemID 0x35 masks to 0x14, so HWRev 3 returns 153 and
            // HWRev 1 returns 0.
            int value = asicInfo["SystemID"] & 0x1C;
            switch (value)
            {
                case 0x00:
                    ret = isHardwareSupporting ? 8U : 153U;
                    break;
                case 0x1C:
                    ret = 153U;
                    break;
                case 0x14:
                    if (!isHardwareSupporting)
                    {
                        ret = 153U;
                    }

                    break;
                case 0x18:
                    if (!isHardwareSupporting)
                    {
                        ret = 153U;
                    }

                    break;
            }

            return ret;
        }

        /// <summary>
        /// The GetMachineID
        /// </summary>
        /// <param name="machineID">The machineID<see cref="ulong"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected uint GetMachineID(out ulong machineID)
        {
            // The core's status is passed through. SwitchSystem then compares the ID against the
            // target's board ID.
            return _core.GetMachineID(out machineID);
        }

        /// <summary>
        /// The GetNandSize
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint GetNandSize()
        {
            // Returns 0 without querying the core.
            return 0;
        }

        /// <summary>
        /// The IsProtect
        /// </summary>
        /// <param name="protect">The protect<see cref="bool"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected uint IsProtect(out bool protect)
        {
            // Fills the flag that ConnectTarget stores in _isProtected.
            return _core.IsProtect(out protect);
        }

        /// <summary>
        /// The Login
        /// </summary>
        /// <param name="paramIpAddress">The paramIpAddress<see cref="IPAddress"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected uint Login(IPAddress paramIpAddress)
        {
            // GetAddressBytes gives 4 bytes for IPv4 and 16 for IPv6. Either form is passed on
            // with port 21 and passive mode off.
            byte[] address = paramIpAddress.GetAddressBytes();
            return Login(address, LEGACYTCPPORT, LEGACYTCPPASSV);
        }

        /// <summary>
        /// The Login
        /// </summary>
        /// <param name="usbType">The usbType<see cref="ushort"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected uint Login(ushort usbType)
        {
            // Returns 1 without logging in when the constructor cleared the core.
            if (_core == null)
            {
                return 1;
            }

            return _core.Login(usbType);
        }

        /// <summary>
        /// The Login
        /// </summary>
        /// <param name="ipAddress">The ipAddress<see cref="byte[]"/></param>
        /// <param name="port">The port<see cref="ushort"/></param>
        /// <param name="isPasv">The isPasv<see cref="bool"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected uint Login(byte[] ipAddress, ushort port, bool isPasv)
        {
            // Guards the TCP login the same way as the serial login.
            if (_core == null)
            {
                return 1;
            }

            return _core.Login(ipAddress, port, isPasv);
        }

        /// <summary>
        /// The Logout
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint Logout()
        {
            // Returns 1 when there is no core to log out from.
            if (_core == null)
            {
                return 1;
            }

            return _core.Logout();
        }

        /// <summary>
        /// The ReadBootData
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadBootData()
        {
            // Boot data is the only image read from _alternateFileSystemPath, which may point at
            // the generated-files folder. A missing file returns null, which makes
            // ReadTransferModules fail.
            string fullpath = Path.Combine(_alternateFileSystemPath, _bootdata);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            return File.ReadAllBytes(fullpath);
        }

        /// <summary>
        /// The ReadBootLoader
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadBootLoader()
        {
            // The whole file is read from the kernel files folder. A missing file returns null.
            string fullpath = Path.Combine(_fileSystemPath, _bootloader);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            return File.ReadAllBytes(fullpath);
        }

        /// <summary>
        /// The ReadLinuxKernel
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadLinuxKernel()
        {
            // The first 64 bytes of the kernel file are skipped; that is Marshal.SizeOf of
            // UBootHeader, 4 + 4 + 4 + 16 + 4 + 32 bytes. The header at offset 64 gives the kernel
            // content size, and the result holds that header followed by its content. Example: a
            // DataContentSize of 1000 returns 1064 bytes, taken from offsets 64 to 1127.
            string fullpath = Path.Combine(_fileSystemPath, _kernel);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            FileStream fileStream = File.OpenRead(fullpath);
            fileStream.Seek(Marshal.SizeOf(typeof(UBootHeader)), SeekOrigin.Begin);
            UBootHeader header;
            ReadUBootHeader(new BinaryReader(fileStream), out header);
            // The stream must be rewound because reading the header moved it 64 bytes past the
            // point where the copy starts.
            fileStream.Seek(Marshal.SizeOf(typeof(UBootHeader)), SeekOrigin.Begin);
            BinaryReader kernelReader = new BinaryReader(fileStream);
            // ReadBytes returns fewer bytes if the file ends early. A size that becomes negative
            // under the int cast makes ReadBytes throw.
            return kernelReader.ReadBytes((int)header.DataContentSize + Marshal.SizeOf(typeof(UBootHeader)));
        }

        /// <summary>
        /// The ReadRawData
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadRawData()
        {
            string fullpath = Path.Combine(_fileSystemPath, _rawdata);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            return File.ReadAllBytes(fullpath);
        }

        /// <summary>
        /// The ReadRootFs
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadRootFs()
        {
            // The root file system follows the kernel in the same file. The read skips 64 bytes,
            // reads the kernel header, skips the kernel content and then reads a second header.
            // Continuing the example, a kernel size of 1000 puts the second header at offset 1128
            // and its content at 1192. Only that content is returned, without its header.
            string fullpath = Path.Combine(_fileSystemPath, _kernel);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            FileStream fileStream = File.OpenRead(fullpath);
            fileStream.Seek(Marshal.SizeOf(typeof(UBootHeader)), SeekOrigin.Begin);
            UBootHeader header;
            ReadUBootHeader(new BinaryReader(fileStream), out header);
            // Seeking from Current works because reading the first header left the stream just
            // after it.
            fileStream.Seek(header.DataContentSize, SeekOrigin.Current);
            ReadUBootHeader(new BinaryReader(fileStream), out header);
            BinaryReader dataReader = new BinaryReader(fileStream);
            return dataReader.ReadBytes((int)header.DataContentSize);
        }

        /// <summary>
        /// The ReadTransferModules
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        protected bool ReadTransferModules()
        {
            // Files are read in the order they are sent, and the first missing file stops the
            // load, leaving every later buffer null. The X-loader is read only for KANPAI and
            // NPUPPY, which matches SwitchSystem.
            if ((_updateProgramBuffer = ReadUpdateProgram()) == null)
            {
                return false;
            }

            if (_targetOS == TargetModelsHelper.TargetOS.KANPAI || _targetOS == TargetModelsHelper.TargetOS.NPUPPY)
            {
                if ((_xloaderBuffer = ReadXLoader()) == null)
                {
                    return false;
                }
            }

            if ((_bootLoaderBuffer = ReadBootLoader()) == null)
            {
                return false;
            }

            if ((_bootDataBuffer = ReadBootData()) == null)
            {
                return false;
            }

            if ((_rawDataBuffer = ReadRawData()) == null)
            {
                return false;
            }

            if ((_rootFsBuffer = ReadRootFs()) == null)
            {
                return false;
            }

            if ((_linuxKernelBuffer = ReadLinuxKernel()) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The ReadUBootHeader
        /// </summary>
        /// <param name="binReader">The binReader<see cref="BinaryReader"/></param>
        /// <param name="header">The header<see cref="UBootHeader"/></param>
        protected void ReadUBootHeader(BinaryReader binReader, out UBootHeader header)
        {
            // Fields are read in file order and add up to 64 bytes, the size that the read methods
            // skip. Each multi-byte value is stored most significant byte first, so reversing it
            // before BitConverter gives the right value on a little-endian host. Example: stored
            // bytes 00 00 04 00 reverse to 00 04 00 00 and read as 0x400, which is 1024.
            byte[] unkValue;
            unkValue = binReader.ReadBytes(4);
            Array.Reverse(unkValue);
            header.MagicWord = BitConverter.ToUInt32(unkValue, 0);

            unkValue = binReader.ReadBytes(4);
            Array.Reverse(unkValue);
            header.DataHeaderCRC = BitConverter.ToUInt32(unkValue, 0);

            // Single-byte fields need no reversal.
            header.DataHeaderFormatVersion = binReader.ReadByte();
            header.MajorRevision = binReader.ReadByte();
            header.MinorRevision = binReader.ReadByte();
            header.ReleaseNumber = binReader.ReadByte();

            unkValue = binReader.ReadBytes(4);
            Array.Reverse(unkValue);
            header.DataContentSize = BitConverter.ToUInt32(unkValue, 0);

            unkValue = binReader.ReadBytes(4);
            Array.Reverse(unkValue);
            header.MemoryLoaderAddress = BitConverter.ToUInt32(unkValue, 0);

            unkValue = binReader.ReadBytes(4);
            Array.Reverse(unkValue);
            header.EntryPointAddress = BitConverter.ToUInt32(unkValue, 0);

            unkValue = binReader.ReadBytes(4);
            Array.Reverse(unkValue);
            header.DataCRC = BitConverter.ToUInt32(unkValue, 0);

            header.OperatingSystemID = binReader.ReadByte();
            header.CPUArchitectureID = binReader.ReadByte();
            header.ImageTypeID = binReader.ReadByte();
            header.CompressionTYpeID = binReader.ReadByte();
            // The name is taken as 32 raw bytes, which matches the SizeConst on the struct.
            header.DataName = binReader.ReadBytes(32);
        }

        /// <summary>
        /// The ReadUpdateProgram
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadUpdateProgram()
        {
            // The update program name depends on the brand chosen in the constructor. The whole
            // file is read, or null is returned when it is missing.
            string fullpath = Path.Combine(_fileSystemPath, _updateProgram);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            return File.ReadAllBytes(fullpath);
        }

        /// <summary>
        /// The ReadXLoader
        /// </summary>
        /// <returns>The <see cref="byte[]"/></returns>
        protected byte[] ReadXLoader()
        {
            // _xloader is null for OS values without an X-loader, so this is called only for
            // KANPAI and NPUPPY.
            string fullpath = Path.Combine(_fileSystemPath, _xloader);
            if (!File.Exists(fullpath))
            {
                return null;
            }

            return File.ReadAllBytes(fullpath);
        }

        /// <summary>
        /// The TranferInit
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TranferInit()
        {
            // In SwitchSystem this runs after the update program and any hardware check, and
            // before any image is sent.
            return _core.TransferINIT();
        }

        /// <summary>
        /// The TransferBootData
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferBootData()
        {
            // A null buffer returns 0xFFFFFFFF without contacting the core. Otherwise the array is
            // sent together with its length.
            if (_bootDataBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferBOOTDATA(_bootDataBuffer, (uint)_bootDataBuffer.Length);
        }

        /// <summary>
        /// The TransferBootLoader
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferBootLoader()
        {
            // Like the other transfers, this returns 0xFFFFFFFF when the constructor did not load
            // the buffer.
            if (_bootLoaderBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferBOOTLOADER(_bootLoaderBuffer, (uint)_bootLoaderBuffer.Length);
        }

        /// <summary>
        /// The TransferLinuxKernel
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferLinuxKernel()
        {
            // The buffer holds the kernel header followed by its content, as ReadLinuxKernel built
            // it.
            if (_linuxKernelBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferLINUXKERNEL(_linuxKernelBuffer, (uint)_linuxKernelBuffer.Length);
        }

        /// <summary>
        /// The TransferRawData
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferRawData()
        {
            // A null buffer stops the switch with 0xFFFFFFFF before the core is called.
            if (_rawDataBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferRAWDATA(_rawDataBuffer, (uint)_rawDataBuffer.Length);
        }

        /// <summary>
        /// The TransferRootFs
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferRootFs()
        {
            // The buffer holds only the root file system content, without its header.
            if (_rootFsBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferROOTFS(_rootFsBuffer, (uint)_rootFsBuffer.Length);
        }

        /// <summary>
        /// The TransferUpdateProgram
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferUpdateProgram()
        {
            // This is the first image sent. A null buffer returns 0xFFFFFFFF.
            if (_updateProgramBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferUpdateProgram(_updateProgramBuffer, (uint)_updateProgramBuffer.Length);
        }

        /// <summary>
        /// The TransferXLoader
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        protected uint TransferXLoader()
        {
            // A null buffer returns 0xFFFFFFFF, including on an OS that has no X-loader.
            if (_xloaderBuffer == null)
            {
                return 0xFFFFFFFF;
            }

            return _core.TransferXLOADER(_xloaderBuffer, (uint)_xloaderBuffer.Length);
        }

        /// <summary>
        /// The Unprotect
        /// </summary>
        /// <param name="userName">The userName<see cref="string"/></param>
        /// <param name="password">The password<see cref="SecureString"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected uint Unprotect(string userName, SecureString password)
        {
            // The password is copied into an unmanaged BSTR and turned into a managed string for
            // the core call. The BSTR is freed in finally, even when the core throws.
            uint returnValue = 6;
            IntPtr ptr = Marshal.SecureStringToBSTR(password);
            try
            {
                returnValue = _core.Unprotect(userName, Marshal.PtrToStringBSTR(ptr));
            }
            finally
            {
                Marshal.FreeBSTR(ptr);
            }

            return returnValue;
        }

        /// <summary>
        /// The CheckBuiltKernelFiles
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        private string CheckBuiltKernelFiles()
        {
            // Looks for a KernelGenFilesPath element directly under the root of runtimePath.xml
            // and combines its text with _localTempPath. That folder is returned only if it exists
            // and holds a file named like _bootdata; otherwise the result stays empty.
            string result = string.Empty;
            string configFile = Path.Combine(Environment.CurrentDirectory, CONFIGURATIONPATH);
            if (File.Exists(configFile))
            {
                XmlDocument doc = new XmlDocument();
                // Unlike GetSystemPath, load errors here are not caught, so the exception leaves
                // the constructor.
                doc.Load(configFile);
                XmlElement rootNode = doc.DocumentElement;
                if (rootNode != null)
                {
                    if (rootNode["KernelGenFilesPath"] != null)
                    {
                        string path = Path.Combine(_localTempPath, rootNode["KernelGenFilesPath"].InnerText);
                        if (!string.IsNullOrEmpty(path))
                        {
                            if (Directory.Exists(path))
                            {
                                // Combining with the current directory leaves an absolute path
                                // unchanged and roots a relative one there. The boot data name
                                // contains no wildcard, so this checks for that exact name in the
                                // top folder only.
                                if (Directory.GetFiles(Path.Combine(Environment.CurrentDirectory, path), _bootdata, SearchOption.TopDirectoryOnly).Length > 0)
                                {
                                    result = path;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The GetSystemPath
        /// </summary>
        /// <param name="os">The os<see cref="TargetModelsHelper.TargetOS"/></param>
        /// <returns>The <see cref="string"/></returns>
        private string GetSystemPath(TargetModelsHelper.TargetOS os)
        {
            // Reads the KernelFilesPath child of the element named after the OS value, for example
            // KANPAI, under the root of runtimePath.xml in the current directory. A missing file
            // or element returns an empty string, and so does any exception, which is logged. With
            // an empty result, the image names resolve against the current directory.
            string result = string.Empty;
            string configFile = Path.Combine(Environment.CurrentDirectory, CONFIGURATIONPATH);
            try
            {
                if (File.Exists(configFile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(configFile);
                    XmlElement rootNode = doc.DocumentElement;
                    if (rootNode != null)
                    {
                        XmlElement osNode = rootNode[os.ToString()];
                        if (osNode != null)
                        {
                            if (osNode["KernelFilesPath"] != null)
                            {
                                result = osNode["KernelFilesPath"].InnerText;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.LogError(LogService.GetExceptionMessage(ex));
            }

            return result;
        }

        /// <summary>
        /// The RaiseSwitchProgressEvent
        /// </summary>
        /// <param name="progressValue">The progressValue<see cref="double"/></param>
        private void RaiseSwitchProgressEvent(double progressValue)
        {
            // The event is raised synchronously on the calling thread, so slow handlers delay the
            // switch. The error message is always empty here.
            if (TransferSwitchProgressEvent != null)
            {
                TransferSwitchProgressEvent(this, new CommunicationEventArgs
                {
                    TargetName = _targetName,
                    TransferProgress = progressValue,
                    ErrorMessage = string.Empty
                });
            }
        }

        /// <summary>
        /// The WaitReboot
        /// </summary>
        /// <returns>The <see cref="uint"/></returns>
        private uint WaitReboot()
        {
            int result = 0;
            // Blocks the calling thread for 20 seconds on NPUPPY and 10 seconds otherwise, and
            // always returns 0. It does not poll the target.
            Thread.Sleep(_targetOS == TargetModelsHelper.TargetOS.NPUPPY ? REBOOTWAITMSPUPPY : REBOOTWAITMS);
            return (uint)result;
        }

        /// <summary>
        /// Defines the <see cref="UBootHeader" />
        /// </summary>
        protected struct UBootHeader
        {
            /// <summary>
            /// Defines the MagicWord
            /// </summary>
            public uint MagicWord;

            /// <summary>
            /// Defines the DataHeaderCRC
            /// </summary>
            public uint DataHeaderCRC;

            /// <summary>
            /// Defines the DataHeaderFormatVersion
            /// </summary>
            public byte DataHeaderFormatVersion;

            /// <summary>
            /// Defines the MajorRevision
            /// </summary>
            public byte MajorRevision;

            /// <summary>
            /// Defines the MinorRevision
            /// </summary>
            public byte MinorRevision;

            /// <summary>
            /// Defines the ReleaseNumber
            /// </summary>
            public byte ReleaseNumber;

            /// <summary>
            /// Defines the DataContentSize
            /// </summary>
            public uint DataContentSize;

            /// <summary>
            /// Defines the MemoryLoaderAddress
            /// </summary>
            public uint MemoryLoaderAddress;

            /// <summary>
            /// Defines the EntryPointAddress
            /// </summary>
            public uint EntryPointAddress;

            /// <summary>
            /// Defines the DataCRC
            /// </summary>
            public uint DataCRC;

            /// <summary>
            /// Defines the OperatingSystemID
            /// </summary>
            public byte OperatingSystemID;

            /// <summary>
            /// Defines the CPUArchitectureID
            /// </summary>
            public byte CPUArchitectureID;

            /// <summary>
            /// Defines the ImageTypeID
            /// </summary>
            public byte ImageTypeID;

            /// <summary>
            /// Defines the CompressionTYpeID
            /// </summary>
            public byte CompressionTYpeID;

            /// <summary>
            /// Defines the DataName
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] DataName;
        }
    }
}
