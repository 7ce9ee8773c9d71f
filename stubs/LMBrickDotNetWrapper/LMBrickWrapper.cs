// Stand-in for LMBrickDotNetWrapper (the client of the licence server): jobs can be opened and closed, but every
// licence request is refused, so no feature is ever granted.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LMBrickDotNetWrapper
{
    /// <summary>Licence data of a checked-out feature.</summary>
    public struct FeatureInfo
    {
        public bool IsTrialLicense;
        public bool IsTSLicense;
        public uint ExpirationInDays;
        public string Issuer;
        public string PartNumber;
        public string UserEmail;
    }

    /// <summary>Callbacks of a licence job; none is called by this stand-in.</summary>
    public struct CallbackHandlerStruct
    {
        public IntPtr Context;
    }

    public static class LMErrors
    {
        public const uint Success = 0;
        public const uint InvalidJob = 0x80000101;
        public const uint NoLicenseServer = 0x80000702;
        public const uint FeatureNotFound = 0x80000703;
    }

    /// <summary>The library load of the licence client for one product; nothing to load here.</summary>
    public sealed class CommonLoadBrick : IDisposable
    {
        public CommonLoadBrick(string productName, string productVersion)
        {
            ProductName = productName;
            ProductVersion = productVersion;
        }

        public string ProductName { get; }

        public string ProductVersion { get; }

        public void Dispose()
        {
        }
    }

    public sealed class LMBrickWrapper : IDisposable
    {
        private readonly HashSet<uint> _jobs = new HashSet<uint>();
        private uint _nextJob = 1;

        public LMBrickWrapper(string productName, string productVersion)
        {
            ProductName = productName;
            ProductVersion = productVersion;
        }

        public string ProductName { get; }

        public string ProductVersion { get; }

        public uint LMInitJob(out uint jobHandle, ref CallbackHandlerStruct callbacks) => LMInitJob(out jobHandle, ref callbacks, string.Empty, 0);

        public uint LMInitJob(out uint jobHandle, ref CallbackHandlerStruct callbacks, string licensePath, uint options)
        {
            jobHandle = _nextJob++;
            _jobs.Add(jobHandle);
            return LMErrors.Success;
        }

        /// <summary>Freeing no job (handle 0) succeeds; an unknown handle is an error.</summary>
        public uint LMFreeJob(uint jobHandle) => jobHandle == 0 || _jobs.Remove(jobHandle) ? LMErrors.Success : LMErrors.InvalidJob;

        public uint LMActivateTrialLicense(uint jobHandle) => Refuse(jobHandle);

        public uint LMCheckoutFeature(uint jobHandle, string featureName, string version) => Refuse(jobHandle);

        public uint LMCheckinFeature(uint jobHandle, string featureName) => Refuse(jobHandle);

        public uint LMGetFeatureInfo(uint jobHandle, string featureName, ref FeatureInfo featureInfo) => Refuse(jobHandle);

        public uint LMLaunchLicenseManager(uint jobHandle, string command) => Refuse(jobHandle);

        public bool LMGetErrorMessage(uint errorCode, out string header, out string reason)
        {
            switch (errorCode)
            {
                case LMErrors.Success:
                    header = "Licence";
                    reason = "The operation succeeded.";
                    return true;
                case LMErrors.InvalidJob:
                    header = "Licence error";
                    reason = "The licence job is not open.";
                    return true;
                case LMErrors.NoLicenseServer:
                    header = "Licence error";
                    reason = "No licence server is available.";
                    return true;
                case LMErrors.FeatureNotFound:
                    header = "Licence error";
                    reason = "No licence was found for this feature.";
                    return true;
                default:
                    header = "Licence error";
                    reason = $"Unknown licence error 0x{errorCode:X8}.";
                    return false;
            }
        }

        public uint LMReportEvent(uint eventType, uint category, uint eventId, string message)
        {
            Trace.WriteLine(message, "Licence");
            return LMErrors.Success;
        }

        private uint Refuse(uint jobHandle) => _jobs.Contains(jobHandle) ? LMErrors.NoLicenseServer : LMErrors.InvalidJob;

        public void Dispose() => _jobs.Clear();
    }
}
