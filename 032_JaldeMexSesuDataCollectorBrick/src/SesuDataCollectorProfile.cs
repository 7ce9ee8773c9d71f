/*
 * Wraps a client connection so that one product, identified by its GUID and version, can store,
 * read, remove and upload grouped name/value profile data. The constructor registers the product
 * at once, and every data method after it works on the product object that registration stores.
 * Registration also points the product at a notification server URL read from the 32-bit registry
 * view and applies the given proxy settings. Group and value names are length-checked before use,
 * and stored values are truncated or replaced by a marker first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using FlxDotNetClient;
using Microsoft.Win32;

namespace JaldeMex.SesuDataCollectorBrick
{
    public class SesuDataCollectorProfile
    {
        // fields

        // FNC client link -> HKLM\Software\Wow6432Node\JaldeMex\Software Update
        public static readonly string FncUrlRegistryKeyName = @"Software\JaldeMex\Software Update\";
        public static readonly string FncUrlRegistryValueName = @"ServerURL";
        public static readonly string ProductionFncUrl = "https://www.update.jaldemex.com";
        public static readonly string PreProductionFncUrl = "http://www.update-pp.dev.jaldemex.com";


        /// <summary>
        /// Longer values are cut by CreateProfileData: a 2500-character value keeps only its first
        /// 2000 characters.
        /// </summary>
        public const int MaxProfileDataValueLength = 2000;

        private const int MaxGroupNameLength = 50;
        private const int MaxValueNameLength = 50;

        private IConnect Connect { get; set; }
        private IProduct Product { get; set; }

        private string ProductCode { get; set; }
        private string ProductVersion { get; set; }

        private string ProxyAddress { get; set; }
        private NetworkCredential ProxyCredential { get; set; }

        //constructor

        internal SesuDataCollectorProfile(IConnect connect, Guid productCode, string productVersion, string proxyAddress = null, NetworkCredential proxyCredential = null)
        {
            // Format "B" wraps the GUID in braces with hyphens, and upper-casing with the
            // invariant culture gives the same code string on every machine.
            this.ProductCode = productCode.ToString("B").ToUpper(CultureInfo.InvariantCulture);
            this.ProductVersion = productVersion;
            this.Connect = connect;
            this.ProxyAddress = proxyAddress;
            this.ProxyCredential = proxyCredential;
            RegisterProduct(ProductCode, ProductVersion);
        }

        /// <summary>
        /// Unregistering any product already held under this code before registering keeps the
        /// connection from holding two entries for it. The fresh product then gets the server URL,
        /// demographics switched off, and the proxy address and credentials kept from the
        /// constructor.
        /// </summary>
        private void RegisterProduct(string productCode, string productVersion)
        {
            // avoid duplicates
            if (this.Connect.GetProduct(productCode) != null)
            {
                this.Connect.UnregisterProduct(this.Connect.GetProduct(productCode));
            }

            this.Product = this.Connect.RegisterProduct(productCode, productVersion, null, null);

            this.Product.NotificationServer = GetServerUrl();

            this.Product.Profile.DemographicsAllowed = false;
            this.Product.Comm.ProxyUseDefaultCredentials = true;
            this.Product.Comm.ProxyServer = this.ProxyAddress;
            this.Product.Comm.ProxyCredentials = this.ProxyCredential;
        }

        /// <summary>
        /// Returns the production URL whenever the key is missing or opening or reading it throws.
        /// When the key exists but lacks the value, the default given to GetValue also yields the
        /// production URL. Opening the 32-bit view means that on 64-bit Windows the key is read
        /// under Wow6432Node.
        /// </summary>
        public static string GetServerUrl()
        {
            string retVal = ProductionFncUrl;
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey softKey = baseKey.OpenSubKey(FncUrlRegistryKeyName))
                {
                    if (softKey != null)
                    {
                        string serverUrl = softKey.GetValue(FncUrlRegistryValueName, ProductionFncUrl).ToString();
                        retVal = serverUrl;
                    }
                }
            }
            catch (Exception)
            {
                retVal = ProductionFncUrl;
            }

            return retVal;
        }

        public void CreateProfileData(string group, string name, string value)
        {
            CheckProfileGroupString(group);
            CheckProfileNameString(name);

            // value to long
            if (string.IsNullOrEmpty(value))
            {
                value = "#empty";
            }
            else if (value.Length > MaxProfileDataValueLength)
            {
                value = value.Substring(0, MaxProfileDataValueLength);
            }

            this.CreateProfileDataUnsafe(group, name, value);
        }

        /// <summary>
        /// Writes straight to the profile, with none of the name checks, truncation or empty-value
        /// marker applied by CreateProfileData.
        /// </summary>
        public void CreateProfileDataUnsafe(string group, string name, string value)
        {
            this.Product.Profile.SetItem(group, name, value);
        }

        public string GetProfileDataValue(string group, string name)
        {
            CheckProfileGroupString(group);
            CheckProfileNameString(name);

            return this.Product.Profile.GetItem(group, name);
        }

        public void UploadProfileData(bool uploadAll = false)
        {
            // to register product if not done
            RegisterProduct(ProductCode, ProductVersion);

            this.Product.Profile.Upload(uploadAll);
        }

        public void RemoveProfileDataGroup(string group) 
        {
            CheckProfileGroupString(group);

            this.Product.Profile.RemoveGroup(group);
        }

        public void RemoveProfileDataValue(string group, string name) 
        {
            CheckProfileGroupString(group);
            CheckProfileNameString(name);

            this.Product.Profile.RemoveItem(group, name);
        }

        /// <summary>
        /// Null or empty input throws ArgumentNullException, and input longer than 50 characters
        /// throws ArgumentException. The parameter name reported in the exception is always
        /// "stringToBeChecked", not the caller's argument name.
        /// </summary>
        private void CheckProfileGroupString(string stringToBeChecked) 
        {
            if (string.IsNullOrEmpty(stringToBeChecked)) 
            {
                throw new ArgumentNullException("stringToBeChecked", "Arguments for profile data can not be null");
            }

            if (stringToBeChecked.Length > MaxGroupNameLength)
            {
                throw new ArgumentException("group name " + stringToBeChecked + " too long, max. " + MaxGroupNameLength + " chars allowed");
            }

        }

        /// <summary>
        /// Uses the same rules as the group check, but with its own 50-character limit for value
        /// names.
        /// </summary>
        private void CheckProfileNameString(string stringToBeChecked) 
        {
            if (string.IsNullOrEmpty(stringToBeChecked)) 
            {
                throw new ArgumentNullException("stringToBeChecked", "Arguments for profile data can not be null");
            }

            if (stringToBeChecked.Length > MaxValueNameLength)
            {
                throw new ArgumentException("profile value name " + stringToBeChecked + " too long, max. " + MaxValueNameLength + " chars allowed");
            }
        
        }

    }


}
