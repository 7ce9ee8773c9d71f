using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Data;
using System.Xml.Serialization;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.Download.Defines;
using Bellero.Modules.Download.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;
using Constants = Bellero.Infrastructure.Constants.Localization;
using System.Runtime.InteropServices;

namespace Bellero.Modules.Download.Extensions
{
    public static class DownloadExtensions
    {
        /// <summary>
        /// Replaces the whole content with count UTF-16 code units read from text, two bytes apart;
        /// count must not exceed the characters the buffer holds.
        /// </summary>
        public static void CopyFrom(this SecureString self, IntPtr text, int count)
        {
            // Clearing first keeps earlier content from prefixing the copied text.
            self.Clear();
            foreach (var c in Enumerable.Range(0, count).Select(i => (char)Marshal.ReadInt16(text, i * 2)))
                self.AppendChar(c);
        }

        /// <summary>
        /// Called as a static method, since instance Equals(object) takes precedence over this
        /// extension when invoked on a SecureString.
        /// </summary>
        public static bool Equals(this SecureString secureStringA, SecureString secureStringB)
        {
            if (secureStringA == null && secureStringB == null) return true;
            if (secureStringA == null || secureStringB == null) return false;
            // Equal lengths are checked before unmanaging, so the byte loop below never reads past
            // either BSTR.
            if (secureStringA.Length != secureStringB.Length) return false;
            var aPtr = Marshal.SecureStringToBSTR(secureStringA);
            var bPtr = Marshal.SecureStringToBSTR(secureStringB);
            try
            {
                // Compares every byte of both BSTRs; length 3 means 6 bytes. Empty strings compare
                // equal.
                return Enumerable.Range(0, secureStringA.Length * 2).All(i => Marshal.ReadByte(aPtr, i) == Marshal.ReadByte(bPtr, i));
            }
            finally
            {
                // Both unmanaged copies are zeroed and freed even when the comparison throws.
                Marshal.ZeroFreeBSTR(aPtr);
                Marshal.ZeroFreeBSTR(bPtr);
            }
        }


        ///<summary>
        /// gets destination path on target fs for the current target
        /// </summary>
        public static string FileSystemDestinationPath(this IDomainLayer domainLayer)
        {
            return FileSystemDestinationPath(domainLayer.ProjectService.TargetService.Target);
        }

        /// <summary>
        /// gets destination path on target fs for specified target
        /// </summary>
        public static string FileSystemDestinationPath(this ITarget target)
        {
            // Returns null when the "Transfer;Path" property is not a string.
            return target.Properties["Transfer;Path"] as string;
        }

        ///<summary>
        /// gets ip address of the current target
        /// </summary>
        public static string IPAddress(this IDomainLayer domainLayer)
        {
            return IPAddress(domainLayer.ProjectService.TargetService.Target);
        }

        ///<summary>
        /// gets ip address of the specified target
        /// </summary>
        public static string IPAddress(this ITarget target)
        {
            // The raw "Transfer;IPAddress" value passes through Utilities.PrepareIP before use; a
            // non-string value arrives there as null.
            return Helpers.Utilities.PrepareIP(target.Properties["Transfer;IPAddress"] as string);
        }


        /// <summary>
        /// Gets device model name of specified target
        /// </summary>
        public static string TargetModelName(this ITarget target)
        {
            return target.TargetDeviceInfo.Model;
        }

        /// <summary>
        /// Gets device model name of current target from domain layer
        /// </summary>
        public static string TargetModelName(this IDomainLayer domainLayer)
        {
            return domainLayer.ProjectService.TargetService.Target.TargetModelName();
        }


        /// <summary>
        /// gets the localized value for the key built from the string and the optional suffix
        /// </summary>
        public static string ToLocalize(this string self, string suffix = null)
        {
            // The key is the download localization assembly prefix plus self, then the suffix when
            // one is given; null or empty suffix gives the same key as no suffix.
            return string.IsNullOrEmpty(suffix)
                ? LocExtension.GetLocalizedValue<string>(Constants.DownloadLocalizationAssembly + self, null, null)
                : LocExtension.GetLocalizedValue<string>(Constants.DownloadLocalizationAssembly + self + suffix, null, null);
        }


        ///<summary>
        /// Gets connection type of current target
        /// </summary>
        public static TransferTypes TransferType(this IDomainLayer domainLayer)
        {
            return TransferType(domainLayer.ProjectService.TargetService.Target);
        }

        /// <summary>
        /// Gets connection type of the specified target
        /// </summary>
        public static TransferTypes TransferType(this ITarget target)
        {
            // Ethernet is the fallback whenever "Transfer;Type" is missing, null or not a
            // TransferTypes name.
            var result = TransferTypes.Ethernet;
            var type = target.Properties["Transfer;Type"];
            if (Enum.TryParse(type?.ToString(), out result))
            {
                return result;
            }
            return TransferTypes.Ethernet;
        }
    }
}
