/*
 * Loads a fixed set of firmware images for one target model into memory, then writes them to a
 * connected device through the shared transfer core and reports progress. The constructor picks
 * file names by target OS, finds folders through runtimePath.xml, and reads every image into a
 * buffer. If any image is missing, it drops the core reference so that ConnectTarget returns 1.
 * Callers are expected to call ConnectTarget, then UnprotectTarget when it returned 5, then
 * SwitchSystem. SwitchSystem checks the machine ID, sends the buffers in a fixed order, logs out
 * and waits for the reboot. Each step stores its status in _retVal, and any stage of SwitchSystem
 * that fails logs out before returning that status.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Xml;
using Bellero.Logging.Services;
using Bellero.UI.Shared.Helpers;
using TransferCoreDotNETInterface;
using TransferManagerInterface;
using static System.String;

namespace Bellero.Modules.Download
{
    // ReSharper disable once InconsistentNaming
    internal class LegacyInstaller
    {
        /// <summary>
        /// Read from the current working directory by both GetSystemPath and CheckBuiltKernelFiles.
        /// </summary>
        private const string ConfigurationPath = "runtimePath.xml";
        /// <summary>
        /// Milliseconds that WaitReboot blocks after the final logout; NPUPPY targets use
        /// RebootWaitMsPuppy instead.
        /// </summary>
        private const int RebootWaitMs = 10000;
        private const int RebootWaitMsPuppy = 20000;

        /// <summary>
        /// Matches the 64-byte image header that ReadUBootHeader parses field by field. With the
        /// default sequential layout, Marshal.SizeOf gives 4+4+4×1+4×4+4×1+32 = 64 bytes, and
        /// ReadLinuxKernel and ReadRootFs use that size as both a file offset and a length.
        /// </summary>
        protected struct UBootHeader : IEquatable<UBootHeader>
        {
            private const int ThirtyTwoConstant = 32;
            public uint MagicWord;
            public uint DataHeaderCRC;
            public byte DataHeaderFormatVersion;
            public byte MajorRevision;
            public byte MinorRevision;
            public byte ReleaseNumber;
            public uint DataContentSize;
            public uint MemoryLoaderAddress;
            public uint EntryPointAddress;
            public uint DataCRC;
            public byte OperatingSystemID;
            public byte CPUArchitectureID;
            public byte ImageTypeID;
            public byte CompressionTYpeID;
            /// <summary>
            /// The fixed size is what lets Marshal.SizeOf count DataName as 32 inline bytes;
            /// ReadUBootHeader reads the same 32 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = ThirtyTwoConstant)]
            public byte[] DataName;

            /// <summary>
            /// Compares only the name, the two CRCs and the content size; the version bytes,
            /// addresses and type IDs play no part.
            /// </summary>
            public bool Equals(UBootHeader other)
            {
                return (DataName == other.DataName)
                    && (DataCRC == other.DataCRC)
                    && (DataContentSize == other.DataContentSize)
                    && (DataHeaderCRC == other.DataHeaderCRC);
            }
        }

        /// <summary>
        /// Keys into the three per-OS file-name tables; the constructor copies one entry per key
        /// into the matching name field.
        /// </summary>
        private enum KernelFileTypes
        {
            XLOADER,
            BOOTLOADER,
            BOOTDATA,
            RAWDATA,
            KERNEL,
            ILOADER_SE,
            ILOADER_PF
        }

        /// <summary>
        /// Used for KANPAI targets; NPUPPY uses the next table, and every other OS uses the Zenzai
        /// table.
        /// </summary>
        private static readonly Dictionary<KernelFileTypes, string> KernelFilesKanpai = new Dictionary<KernelFileTypes, string>
        {
            { KernelFileTypes.XLOADER,     "XLOAD06.SYS"    },
            { KernelFileTypes.ILOADER_SE,  "ImagineLoader.dlm" },
            { KernelFileTypes.ILOADER_PF,  "IMG4X0X.PLD"  },
            { KernelFileTypes.BOOTLOADER,  "BOOTLD06.SYS" },
            { KernelFileTypes.BOOTDATA,    "boot_data.img"   },
            { KernelFileTypes.RAWDATA,     "raw_data.img"    },
            { KernelFileTypes.KERNEL,      "BOOTOS06.SYS"       }
        };

        private static readonly Dictionary<KernelFileTypes, string> KernelFilesNewPuppy = new Dictionary<KernelFileTypes, string>
        {
            { KernelFileTypes.XLOADER,     "XLOAD0B.SYS"    },
            { KernelFileTypes.ILOADER_SE,  "ImagineLoader.dlm" },
            { KernelFileTypes.ILOADER_PF,  "IMG411X.PLD"    },
            { KernelFileTypes.BOOTLOADER,  "BOOTLD0B.SYS" },
            { KernelFileTypes.BOOTDATA,    "boot_data.img"   },
            { KernelFileTypes.RAWDATA,     "raw_data.img"    },
            { KernelFileTypes.KERNEL,      "BOOTOS0B.SYS"       }
        };

        /// <summary>
        /// Has no XLOADER entry, so for targets using this table _xLoader stays null and the
        /// x-loader is neither read nor sent.
        /// </summary>
        private static readonly Dictionary<KernelFileTypes, string> KernelFilesZenzai = new Dictionary<KernelFileTypes, string>
        {
            { KernelFileTypes.ILOADER_SE,  "ImagineLoader.dlm" },
            { KernelFileTypes.ILOADER_PF,  "IMG5B10L.PLD"    },
            { KernelFileTypes.BOOTLOADER,  "BOOTLD0A.SYS" },
            { KernelFileTypes.BOOTDATA,    "boot_data.img"   },
            { KernelFileTypes.RAWDATA,     "raw_data.img"    },
            { KernelFileTypes.KERNEL,      "BOOTOS0A.SYS" }
        };

        /// <summary>
        /// TCP logins always use active mode (isPasv false) on port 21 through Login(byte[],
        /// ushort, bool).
        /// </summary>
        private const bool LegacyTcpPassV = false;
        private const ushort LegacyTcpPort = 21;
        private const double HundredConstant = 100.0;
        /// <summary>
        /// HWRev values up to 2 mark an old machine in GetHardwareInformation.
        /// </summary>
        private const int TwoConstant = 2;
        /// <summary>
        /// Mask applied to SystemID in GetHardwareInformation. Masked values can only be multiples
        /// of 4 from 0 to 28, and 28, 20 and 24 get their own cases there.
        /// </summary>
        private const int TwentyEightHexConstant = 0x1C;
        private const int TwentyFourHexConstant = 0x18;
        private const int TwentyConstant = 20;
        /// <summary>
        /// Width in bytes of each multi-byte header field read by ReadUBootHeader.
        /// </summary>
        private const int Count = 0x04;
        private const int ThirtyTwoConstantReadBytes = 32;
        /// <summary>
        /// Divisors for progress percentages. SwitchSystem advances the step 11 times, so with
        /// DefaultSwitchNums the last event reports 11/11×100 = 100.
        /// </summary>
        private const int KanpaiConstant = 13;
        private const int DefaultSwitchNums = 11;
        private const int NPuppySwitchNums = 12;
        /// <summary>
        /// Returned as a failure status when a buffer is null or the hardware query fails.
        /// </summary>
        private const uint HexConstant = 0xFFFFFFFF;
        /// <summary>
        /// When the device reports this machine ID, either of the next two base board IDs also
        /// counts as a match in SwitchSystem.
        /// </summary>
        private const int MachineIdOption = 0x8040A80;
        private const int HmidtBaseBoardIdConstant = 0x82C0A80;
        private const int HmidtBaseBoardIdNineSeriesConstant = 0x8300A80;
        /// <summary>
        /// Folder used only for boot data: the built-files folder found by CheckBuiltKernelFiles
        /// or, failing that, _fileSystemPath.
        /// </summary>
        private readonly string _alternateFileSystemPath;
        private readonly string _bootData;
        private readonly string _bootLoader;
        private readonly string _fileSystemPath;
        /// <summary>
        /// Set by ConnectTarget and read by UnprotectTarget; no code here clears it after
        /// unprotecting.
        /// </summary>
        private bool _isProtected;
        private readonly string _kernel;
        private readonly string _localTempPath;
        private readonly string _rawData;
        /// <summary>
        /// Status of the most recent core call, shared by ConnectTarget, SwitchSystem,
        /// UnprotectTarget and their helpers.
        /// </summary>
        private uint _retVal;
        private readonly string _targetName;
        private readonly TargetModelsHelper.TargetOS _targetOs;
        private readonly string _updateProgram;
        /// <summary>
        /// 1 for KANPAI and NPUPPY, 0 otherwise; passed to the USB login.
        /// </summary>
        private ushort _usbType;
        private readonly string _xLoader;

        
        /// <summary>
        /// Image contents read once by ReadTransferModules in the constructor and sent unchanged by
        /// the Transfer methods.
        /// </summary>
        private byte[] _bootDataBuffer;
        private byte[] _bootLoaderBuffer;
        private ITransferCoreDotNET _core;
        private byte[] _linuxKernelBuffer;
        private byte[] _rawDataBuffer;
        private byte[] _rootFsBuffer;
        private byte[] _updateProgramBuffer;
        private byte[] _xLoaderBuffer;
        /// <summary>
        /// Step count that maps to 100 percent in IncreaseStepsAndRaiseSwitchProgressEvent.
        /// </summary>
        private readonly double _switchNumSteps;

        /// <summary>
        /// Raised after each stage of SwitchSystem, with a percentage in TransferProgress.
        /// </summary>
        public event EventHandler<CommunicationEventArgs> TransferSwitchProgressEvent;

        public LegacyInstaller(string brandName, TargetModelsHelper.TargetOS os, string targetName)
        {
            _targetOs = os;
            _targetName = targetName;
            // Empty when the file or entry is absent. Path.Combine then yields bare file names,
            // which File.Exists resolves against the current directory.
            _fileSystemPath = GetSystemPath(os);
            _switchNumSteps = DefaultSwitchNums;
            Dictionary<KernelFileTypes, string> kernelPath;
            // KANPAI and NPUPPY set the x-loader name and their own step counts; every other OS
            // takes the Zenzai table and keeps 11 steps with no x-loader.
            switch (os)
            {
                case TargetModelsHelper.TargetOS.KANPAI:
                    kernelPath = KernelFilesKanpai;
                    _xLoader = kernelPath[KernelFileTypes.XLOADER];
                    _switchNumSteps = KanpaiConstant;
                    break;
                case TargetModelsHelper.TargetOS.NPUPPY:
                    kernelPath = KernelFilesNewPuppy;
                    _xLoader = kernelPath[KernelFileTypes.XLOADER];
                    _switchNumSteps = NPuppySwitchNums;
                    break;
                default:
                    kernelPath = KernelFilesZenzai;
                    break;
            }
            // Only the brand PELTETRO, compared ignoring case, gets the PF loader; every other
            // brand gets the SE loader.
            _updateProgram = string.Compare(brandName, "PELTETRO", StringComparison.OrdinalIgnoreCase) == 0 ? kernelPath[KernelFileTypes.ILOADER_PF] : kernelPath[KernelFileTypes.ILOADER_SE];
            _bootLoader = kernelPath[KernelFileTypes.BOOTLOADER];
            _bootData = kernelPath[KernelFileTypes.BOOTDATA];
            _rawData = kernelPath[KernelFileTypes.RAWDATA];
            _kernel = kernelPath[KernelFileTypes.KERNEL];

            // Static property of TargetModelsHelper, so it changes the value for every user of
            // that helper, not just this instance.
            TargetModelsHelper.BrandName = brandName;
            // Brands whose upper-cased name equals ImagineBrandName use the Zallanex cache
            // subfolder, and all others use the Peltetro one. Substring(1) drops the first
            // character of that path; were it a leading separator, Path.Combine would discard the
            // cache root.
            _localTempPath = Path.Combine(ProjectCachePathHelper.GetProjectCacheRootPath(), brandName.ToUpper(CultureInfo.InvariantCulture) == ProjectConfiguration.ImagineBrandName ? ProjectConfiguration.ZallanexBrandSpecificPath.Substring(1) : ProjectConfiguration.PeltetroBrandSpecificPath.Substring(1));
            _core = TransferManagerInstanceProvider.TransferCore;
            // Must run after _localTempPath and _bootData are set, because CheckBuiltKernelFiles
            // combines the first and searches for the second.
            _alternateFileSystemPath = CheckBuiltKernelFiles();
            if (IsNullOrEmpty(_alternateFileSystemPath))
            {
                _alternateFileSystemPath = _fileSystemPath;
            }
            // Any missing image leaves the core reference null, which makes ConnectTarget, both
            // USB/TCP Login overloads and Logout return 1.
            if (!ReadTransferModules())
            {
                _core = null;
            }
        }

        /// <summary>
        /// Only drops the reference to the shared core; it does not log out.
        /// </summary>
        ~LegacyInstaller()
        {
            _core = null;
        }

        /// <summary>
        /// Increments first, then reports the new step as a share of _switchNumSteps. With 11
        /// steps, step 0 becomes 1 and reports 1/11×100 ≈ 9.09; with KANPAI's 13 the same call
        /// reports ≈ 7.69.
        /// </summary>
        private double IncreaseStepsAndRaiseSwitchProgressEvent(double step)
        {
            step++;
            RaiseSwitchProgressEvent(step / _switchNumSteps * HundredConstant);
            return step;
        }

        /// <summary>
        /// Checks the status the caller has just stored in _retVal. On non-zero it logs out, hands
        /// that status back and returns true, so SwitchSystem can return at once.
        /// </summary>
        private bool LogoutAfterSwitchSystem(out uint retVal)
        {
            if (_retVal != 0)
            {
                Logout();
                retVal = _retVal;
                return true;
            }
            retVal = 0;
            return false;
        }

        // ReSharper disable once InconsistentNaming
        private bool SwitchSystemForKanpaiTarget(out uint switchSystem)
        {
            // Only KANPAI targets query hardware information. A non-zero result logs out and
            // aborts SwitchSystem with that result, while other targets pass through with 0.
            if (_targetOs == TargetModelsHelper.TargetOS.KANPAI)
            {
                _retVal = GetHardwareInformation();
                if (_retVal != 0)
                {
                    Logout();
                    switchSystem = _retVal;
                    return true;
                }
            }
            switchSystem = 0;
            return false;
        }

        /// <summary>
        /// Logs in over TCP or USB and then queries protection. The os argument, not the
        /// constructor's, picks the USB type. Returns 1 when images failed to load, 4 for FTP or
        /// any other type, and the login status on a failed login without logging out. Otherwise it
        /// returns the IsProtect status.
        /// </summary>
        public uint ConnectTarget(TransferTypes connectType, IPAddress ipAddress, string targetName, TargetModelsHelper.TargetOS os)
        {
            if (_core == null)
            {
                return 1;
            }
            _usbType = 0;
            if (os == TargetModelsHelper.TargetOS.KANPAI || os == TargetModelsHelper.TargetOS.NPUPPY)
            {
                _usbType = 1;
            }
            switch (connectType)
            {
                case TransferTypes.TCP:
                    _retVal = Login(ipAddress);
                    if (_retVal != 0)
                    {
                        return _retVal;
                    }
                    break;
                case TransferTypes.USB:
                    _retVal = Login(_usbType);
                    if (_retVal != 0)
                    {
                        return _retVal;
                    }
                    break;
                case TransferTypes.FTP:
                    return 4;
                default:
                    return 4;
            }
            // A failed protection query logs out, unlike a failed login, which returns directly.
            _retVal = IsProtect(out _isProtected);
            if (_retVal != 0)
            {
                Logout();
                return _retVal;
            }
            // A protected device keeps its session open and yields 5, so the caller can run
            // UnprotectTarget before SwitchSystem.
            if (_isProtected)
            {
                _retVal = 5;
            }
            return _retVal;
        }

        public uint DisconnectTarget()
        {
            return Logout();
        }

        /// <summary>
        /// Expects a live session from ConnectTarget. It stops at the first failing stage, logs out
        /// and returns that stage's status. A full run ends with logout and the reboot wait, and
        /// returns 0.
        /// </summary>
        public uint SwitchSystem()
        {
            var step = 0.0;
            var machineID = 0ul;
            var matchBaseBoard = false;

            _retVal = GetMachineID(out machineID);
            if (_retVal != 0)
            {
                Logout();
                return _retVal;
            }

            // Needs to have the correct device base board in the XML, or a value that means no version checking is required.
            var targetBaseBoardNo = TargetModelsHelper.GetTargetBaseBoardID(_targetName);

            // Exact match first. Otherwise the device ID MachineIdOption is accepted for either of
            // the two listed base board IDs.
            if (machineID == targetBaseBoardNo)
            {
                // 採番ツールで採番されたマシンID完全一致
                matchBaseBoard = true;
            }
            else if ((machineID == MachineIdOption) && ((targetBaseBoardNo == HmidtBaseBoardIdConstant) || (targetBaseBoardNo == HmidtBaseBoardIdNineSeriesConstant)))
            {
                matchBaseBoard = true;
            }

            // Any other combination logs out and returns 3 before anything is sent.
            if (!matchBaseBoard)
            {
                Logout();
                _retVal = 3;
                return _retVal;
            }

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            _retVal = TransferUpdateProgram();
            if (LogoutAfterSwitchSystem(out var retVal)) return retVal;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            // KANPAI targets continue only when GetHardwareInformation returns 0; see that method
            // for the cases.
            if (SwitchSystemForKanpaiTarget(out var switchSystem)) return switchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            _retVal = TransferInit();
            if (LogoutAfterSwitchSystem(out var logoutAfterSwitchSystem)) return logoutAfterSwitchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);
            // Only targets whose table names an x-loader send it. This stage raises no progress
            // event of its own, so the number of events is 11 on every OS.
            if ((_targetOs == TargetModelsHelper.TargetOS.KANPAI) || (_targetOs == TargetModelsHelper.TargetOS.NPUPPY))
            {
                _retVal = TransferXLoader();
                if (_retVal != 0)
                {
                    Logout();
                    return _retVal;
                }
            }

            // Boot loader, boot data, raw data, root fs and kernel follow in this fixed order,
            // each logging out and returning on a non-zero status.
            _retVal = TransferBootLoader();
            if (LogoutAfterSwitchSystem(out logoutAfterSwitchSystem)) return logoutAfterSwitchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            _retVal = TransferBootData();
            if (LogoutAfterSwitchSystem(out logoutAfterSwitchSystem)) return logoutAfterSwitchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            _retVal = TransferRawData();
            if (LogoutAfterSwitchSystem(out logoutAfterSwitchSystem)) return logoutAfterSwitchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            _retVal = TransferRootFs();
            if (LogoutAfterSwitchSystem(out logoutAfterSwitchSystem)) return logoutAfterSwitchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            _retVal = TransferLinuxKernel();
            if (LogoutAfterSwitchSystem(out logoutAfterSwitchSystem)) return logoutAfterSwitchSystem;

            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            // The logout status is stored here but replaced by WaitReboot's result two steps
            // later.
            _retVal = Logout();
            
            step = IncreaseStepsAndRaiseSwitchProgressEvent(step);

            // Blocks the calling thread for 10 s, or 20 s on NPUPPY, and always yields 0.
            _retVal = WaitReboot();

            // Eleventh and last step; with 11 steps it reports 100.
            IncreaseStepsAndRaiseSwitchProgressEvent(step);

            return _retVal;
        }

        /// <summary>
        /// Returns 0 without calling the core when ConnectTarget recorded no protection. When login
        /// is required, an empty or null username gives 5 without calling the core. Otherwise
        /// Unprotect runs with the given username, or with an empty one when no login is required.
        /// </summary>
        public uint UnprotectTarget(string username, SecureString password, bool loginRequired)
        {
            if (_isProtected)
            {
                if (loginRequired)
                {
                    if (!IsNullOrEmpty(username))
                    {
                        _retVal = Unprotect(username, password);
                    }
                    else
                    {
                        _retVal = 5;
                    }
                }
                else
                {
                    _retVal = Unprotect(Empty, password);
                }
            }
            else
            {
                _retVal = 0;
            }
            return _retVal;
        }

        /// <summary>
        /// Returns 0xFFFFFFFF when the query fails or lacks SystemID or HWRev. Otherwise the result
        /// starts at 0 for an old machine (HWRev ≤ 2) or 8 for a newer one, and the masked SystemID
        /// then adjusts it.
        /// </summary>
        protected uint GetHardwareInformation()
        {
            IDictionary<string, ushort> pinfo;
            var result = _core.GetHardwareInformation(out pinfo);
            if ((result != 0) || (pinfo == null) || (!pinfo.ContainsKey("SystemID")) || (!pinfo.ContainsKey("HWRev")))
            {
                return HexConstant;
            }
            var isOldMachine = true;
            var hardwareRev = pinfo["HWRev"];
            if (hardwareRev <= TwoConstant)
            {
                isOldMachine = true;
            }
            else
            {
                isOldMachine = false;
                result = 8;
            }
            // Masked 0 gives 8 when old and 153 when new, and 28 gives 153. Masked 20 and 24 give
            // 153 only when new. So only an old machine with a masked ID of 4, 8, 12, 16, 20 or 24
            // returns 0. For example, HWRev 1 with SystemID 0x14 gives 0, while HWRev 3 with the
            // same ID gives 153.
            switch (pinfo["SystemID"] & TwentyEightHexConstant)
            {
                case 0: result = (uint)(isOldMachine ? 8 : 153); break;
                case 28: result = 153; break;
                case TwentyConstant: if (!isOldMachine) result = 153; break;
                case TwentyFourHexConstant: if (!isOldMachine) result = 153; break;
            }
            return result;
        }

        protected uint GetMachineID(out ulong machineID)
        {
            return _core.GetMachineID(out machineID);
        }

        protected uint IsProtect(out bool protect)
        {
            return _core.IsProtect(out protect);
        }

        /// <summary>
        /// GetAddressBytes gives 4 bytes for IPv4 or 16 for IPv6; either goes to the core with port
        /// 21 in active mode.
        /// </summary>
        protected uint Login(IPAddress paramIpAddress)
        {
            var ipAddress = paramIpAddress.GetAddressBytes();
            return Login(ipAddress, LegacyTcpPort, LegacyTcpPassV);
        }

        /// <summary>
        /// Returns 1 without a core, which happens when the constructor found images missing.
        /// </summary>
        protected uint Login(ushort usbType)
        {
            if (_core == null)
            {
                return 1;
            }
            return _core.Login(usbType);
        }

        protected uint Login(byte[] ipAddress, ushort port, bool isPasv)
        {
            if (_core == null)
            {
                return 1;
            }
            return _core.Login(ipAddress, port, isPasv);
        }

        /// <summary>
        /// Returns 1 when the core was dropped because images were missing; callers in SwitchSystem
        /// ignore this status on failure paths.
        /// </summary>
        protected uint Logout()
        {
            if (_core == null)
            {
                return 1;
            }
            return _core.Logout();
        }

        /// <summary>
        /// Only image read from _alternateFileSystemPath, so a built boot data file can replace the
        /// shipped one while the others still come from _fileSystemPath.
        /// </summary>
        protected byte[] ReadBootData()
        {
            var targetPath = Path.Combine(_alternateFileSystemPath, _bootData);
            if (!File.Exists(targetPath))
            {
                return null;
            }
            return File.ReadAllBytes(targetPath);
        }

        protected byte[] ReadBootLoader()
        {
            var targetPath = Path.Combine(_fileSystemPath, _bootLoader);
            if (!File.Exists(targetPath))
            {
                return null;
            }
            return File.ReadAllBytes(targetPath);
        }

        /// <summary>
        /// Skips the first 64 bytes of the file unparsed. It reads the header at offset 64 only for
        /// its content size, then seeks back so the result holds that header plus its payload. With
        /// a DataContentSize of 1000, it returns 1064 bytes from offset 64, or fewer if the file
        /// ends first.
        /// </summary>
        protected byte[] ReadLinuxKernel()
        {
            var targetPath = Path.Combine(_fileSystemPath, _kernel);
            if (!File.Exists(targetPath))
            {
                return null;
            }

            using (var imageInstallFile = File.OpenRead(targetPath))
            {
                imageInstallFile.Seek(Marshal.SizeOf(typeof(UBootHeader)), SeekOrigin.Begin);
                ReadUBootHeader(new BinaryReader(imageInstallFile), out UBootHeader header);
                imageInstallFile.Seek(Marshal.SizeOf(typeof(UBootHeader)), SeekOrigin.Begin);
                return new BinaryReader(imageInstallFile).ReadBytes((int)(header.DataContentSize + Marshal.SizeOf(typeof(UBootHeader))));
            }
        }

        protected byte[] ReadRawData()
        {
            var targetPath = Path.Combine(_fileSystemPath, _rawData);
            if (!File.Exists(targetPath))
            {
                return null;
            }
            return File.ReadAllBytes(targetPath);
        }

        /// <summary>
        /// Reads the same file as ReadLinuxKernel. After the skipped 64 bytes and the kernel
        /// header, the stream is at 128; it skips the kernel payload, reads the next header and
        /// returns only that header's payload. With a kernel DataContentSize of 1000, the second
        /// header starts at 1128 and the returned bytes at 1192.
        /// </summary>
        protected byte[] ReadRootFs()
        {
            var targetPath = Path.Combine(_fileSystemPath, _kernel);
            if (!File.Exists(targetPath))
            {
                return null;
            }

            using (var imageInstallFile = File.OpenRead(targetPath))
            {
                imageInstallFile.Seek(Marshal.SizeOf(typeof(UBootHeader)), SeekOrigin.Begin);
                ReadUBootHeader(new BinaryReader(imageInstallFile), out UBootHeader header);
                imageInstallFile.Seek(header.DataContentSize, SeekOrigin.Current);
                ReadUBootHeader(new BinaryReader(imageInstallFile), out header);
                return new BinaryReader(imageInstallFile).ReadBytes((int)header.DataContentSize);
            }
        }

        /// <summary>
        /// Reads images in the order they are sent and stops at the first missing one, leaving
        /// later buffers null. The x-loader is read only for KANPAI and NPUPPY, the tables that
        /// name one.
        /// </summary>
        protected bool ReadTransferModules()
        {
            if ((_updateProgramBuffer = ReadUpdateProgram()) == null)
            {
                return false;
            }
            if ((_targetOs == TargetModelsHelper.TargetOS.KANPAI) || (_targetOs == TargetModelsHelper.TargetOS.NPUPPY))
            {
                if ((_xLoaderBuffer = ReadXLoader()) == null)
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
        /// Consumes exactly 64 bytes. Four-byte fields are stored big-endian: each group is
        /// reversed before BitConverter, which reads in host order, so bytes 00 00 03 E8 give 1000
        /// on a little-endian machine. A stream that ends early makes BitConverter or ReadByte
        /// throw.
        /// </summary>
        protected void ReadUBootHeader(BinaryReader binReader, out UBootHeader header)
        {
            byte[] byte4Array;

            byte4Array = binReader.ReadBytes(Count);
            Array.Reverse(byte4Array);
            header.MagicWord = BitConverter.ToUInt32(byte4Array, 0);

            byte4Array = binReader.ReadBytes(Count);
            Array.Reverse(byte4Array);
            header.DataHeaderCRC = BitConverter.ToUInt32(byte4Array, 0);

            header.DataHeaderFormatVersion = binReader.ReadByte();
            header.MajorRevision = binReader.ReadByte();
            header.MinorRevision = binReader.ReadByte();
            header.ReleaseNumber = binReader.ReadByte();

            byte4Array = binReader.ReadBytes(Count);
            Array.Reverse(byte4Array);
            header.DataContentSize = BitConverter.ToUInt32(byte4Array, 0);

            byte4Array = binReader.ReadBytes(Count);
            Array.Reverse(byte4Array);
            header.MemoryLoaderAddress = BitConverter.ToUInt32(byte4Array, 0);

            byte4Array = binReader.ReadBytes(Count);
            Array.Reverse(byte4Array);
            header.EntryPointAddress = BitConverter.ToUInt32(byte4Array, 0);

            byte4Array = binReader.ReadBytes(Count);
            Array.Reverse(byte4Array);
            header.DataCRC = BitConverter.ToUInt32(byte4Array, 0);

            header.OperatingSystemID = binReader.ReadByte();
            header.CPUArchitectureID = binReader.ReadByte();
            header.ImageTypeID = binReader.ReadByte();
            header.CompressionTYpeID = binReader.ReadByte();
            header.DataName = binReader.ReadBytes(ThirtyTwoConstantReadBytes);
        }

        /// <summary>
        /// _updateProgram is the PF or SE loader, chosen by brand in the constructor.
        /// </summary>
        protected byte[] ReadUpdateProgram()
        {
            var targetPath = Path.Combine(_fileSystemPath, _updateProgram);
            if (!File.Exists(targetPath))
            {
                return null;
            }
            return File.ReadAllBytes(targetPath);
        }

        /// <summary>
        /// The existence check applies to every target that reads an x-loader.
        /// </summary>
        protected byte[] ReadXLoader()
        {
            var targetPath = Path.Combine(_fileSystemPath, _xLoader);
            if (!File.Exists(targetPath))
            {
                return null;
            }
            return File.ReadAllBytes(targetPath);
        }

        /// <summary>
        /// Sent after the update program and, for KANPAI, after the hardware check, but before any
        /// image buffer.
        /// </summary>
        protected uint TransferInit()
        {
            return _core.TransferINIT();
        }

        /// <summary>
        /// Like every Transfer method here, returns 0xFFFFFFFF for a buffer that was never read;
        /// otherwise it passes the whole buffer with its length.
        /// </summary>
        protected uint TransferBootData()
        {
            if (_bootDataBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferBOOTDATA(_bootDataBuffer, (uint) _bootDataBuffer.Length);
        }

        protected uint TransferBootLoader()
        {
            if (_bootLoaderBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferBOOTLOADER(_bootLoaderBuffer, (uint) _bootLoaderBuffer.Length);
        }

        protected uint TransferLinuxKernel()
        {
            if (_linuxKernelBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferLINUXKERNEL(_linuxKernelBuffer, (uint) _linuxKernelBuffer.Length);
        }

        protected uint TransferRawData()
        {
            if (_rawDataBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferRAWDATA(_rawDataBuffer, (uint) _rawDataBuffer.Length);
        }

        protected uint TransferRootFs()
        {
            if (_rootFsBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferROOTFS(_rootFsBuffer, (uint) _rootFsBuffer.Length);
        }

        protected uint TransferUpdateProgram()
        {
            if (_updateProgramBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferUpdateProgram(_updateProgramBuffer, (uint) _updateProgramBuffer.Length);
        }

        protected uint TransferXLoader()
        {
            if (_xLoaderBuffer == null)
            {
                return HexConstant;
            }
            return _core.TransferXLOADER(_xLoaderBuffer, (uint) _xLoaderBuffer.Length);
        }

        /// <summary>
        /// Copies the SecureString into an unmanaged BSTR to build the string the core takes. The
        /// BSTR is freed in finally even when the core call throws.
        /// </summary>
        protected uint Unprotect(string userName, SecureString password)
        {
            uint result;
            var pass = Marshal.SecureStringToBSTR(password);
            try
            {
                result = _core.Unprotect(userName, Marshal.PtrToStringBSTR(pass));
            }
            finally
            {
                Marshal.FreeBSTR(pass);
            }
            return result;
        }

        /// <summary>
        /// Returns the KernelGenFilesPath folder under _localTempPath only when it exists and
        /// directly contains a file named like the boot data image. Otherwise it returns Empty, and
        /// the constructor falls back to _fileSystemPath. XML load errors are not caught here and
        /// leave the constructor.
        /// </summary>
        private string CheckBuiltKernelFiles()
        {
            var builtKernelFilesPath = Empty;
            var strPath = Path.Combine(Environment.CurrentDirectory, ConfigurationPath);
            if (File.Exists(strPath))
            {
                var doc = new XmlDocument();
                doc.Load(strPath);
                var childNode = doc.DocumentElement?["KernelGenFilesPath"];
                if (childNode != null)
                {
                    var kernelGenFilesPath = Path.Combine(_localTempPath, childNode.InnerText);
                    //変数テンプリストが存在し、指定されたパス以下のファイルを検索して返します。BootDataが存在するかを検索。(対象のBootDataが存在しない場合、strSystemPathを渡す)
                    if (!IsNullOrEmpty(kernelGenFilesPath) && Directory.Exists(kernelGenFilesPath) && Directory.GetFiles(Path.Combine(Environment.CurrentDirectory, kernelGenFilesPath), _bootData, SearchOption.TopDirectoryOnly).Length > 0)
                    {
                        builtKernelFilesPath = kernelGenFilesPath;
                    }
                }
            }
            return builtKernelFilesPath;
        }

        /// <summary>
        /// Looks under the root for an element named after the OS value, such as KANPAI, and
        /// returns the text of its KernelFilesPath child. A missing file, element or child gives
        /// Empty, and any exception is logged and also gives Empty.
        /// </summary>
        private string GetSystemPath(TargetModelsHelper.TargetOS os)
        {
            var strSystemPath = Empty;
            var strPath = Path.Combine(Environment.CurrentDirectory, ConfigurationPath);
            try
            {
                if (File.Exists(strPath))
                {
                    var doc = new XmlDocument();
                    doc.Load(strPath);
                    var childNode = doc.DocumentElement?[os.ToString()];
                    if (childNode != null)
                    {
                        if (childNode["KernelFilesPath"] != null)
                        {
                            strSystemPath = childNode["KernelFilesPath"]?.InnerText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.LogError(LogService.GetExceptionMessage(ex));
            }
            return strSystemPath;
        }

        /// <summary>
        /// Does nothing without subscribers. Each event carries a new empty dictionary, the target
        /// name and an empty error message.
        /// </summary>
        private void RaiseSwitchProgressEvent(double progressValue)
        {
            TransferSwitchProgressEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = _targetName,
                TransferProgress = progressValue,
                ErrorMessage = Empty
            });
        }

        /// <summary>
        /// Only sleeps for a fixed time; it does not poll the device.
        /// </summary>
        private uint WaitReboot()
        {
            Thread.Sleep(_targetOs == TargetModelsHelper.TargetOS.NPUPPY
                                         ? RebootWaitMsPuppy
                                         : RebootWaitMs);
            return 0;
        }
    }
}
