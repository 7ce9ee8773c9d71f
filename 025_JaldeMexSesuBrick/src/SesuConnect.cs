/*
 * Queries the update server for a product's available updates and returns them as
 * MultiPlatformUpdate objects. Every GetUpdates overload funnels into the five-argument one. That
 * method formats the product code, version, LCID and platform, resolves the server URL, and
 * serializes queries per product code through a static lock table. It then translates library and
 * COM failures into SesuBrick exceptions. RetrieveMultiPlatformUpdates gets or registers the
 * product on an IConnect from ConnectDictionary, applies the server and proxy settings, and wraps
 * each notification update. A separate connection, possibly null, serves only the Version,
 * ClientId and StoragePath properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using FlxDotNetClient;
using FlxConnectClient;
using Microsoft.Win32;

namespace JaldeMex.SesuBrick
{
    public class SesuConnect : IDisposable
    {
        #region constructors

        public DirectoryInfo FncStoragePath { get; private set; }

        /// <summary>
        /// When set before GetUpdates, its address and credentials are copied onto the product's
        /// communication settings. When null, only default proxy credentials are switched on.
        /// </summary>
        public ProxyDescription SesuProxyDescription { get; set; }

        /// <summary>
        /// Unlike the storage-path constructor, this one does not create the storage directory. It
        /// calls CreateAgent only when Windows agent updates are not skipped.
        /// </summary>
        public SesuConnect(bool skipWindowsAgentUpdates = false, bool skipMultiPlatformUpdates = false)
        {
            SkipMultiPlatformUpdates = skipMultiPlatformUpdates;
            SkipWindowsAgentUpdates = skipWindowsAgentUpdates;
            FncStoragePath = new DirectoryInfo(Constants.FncStoragePath);
            // The information connection is always built on Constants.FncStoragePath, while
            // _connectDictionary uses this instance's FncStoragePath.
            _connectClient = GetInformationIConnect();
            if (!skipWindowsAgentUpdates)
            {
                CreateAgent();
            }
            _connectDictionary = new ConnectDictionary(FncStoragePath);
        }

        /// <summary>
        /// Creates the storage directory if it is missing, always calls CreateAgent, and leaves
        /// both skip flags false.
        /// </summary>
        public SesuConnect(DirectoryInfo storagePath)
        {
            FncStoragePath = storagePath;
            if (!FncStoragePath.Exists)
            {
                Directory.CreateDirectory(FncStoragePath.FullName);
            }
            _connectClient = GetInformationIConnect();
            _connectDictionary = new ConnectDictionary(FncStoragePath);
            CreateAgent();
        }

        /// <summary>
        /// Any failure yields null, and the informational properties then return placeholder text
        /// instead of throwing.
        /// </summary>
        private static IConnect GetInformationIConnect()
        {
            try
            {
                return ConnectFactory.GetConnect(IdentityClient.IdentityData, Constants.FncStoragePath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A call to new SesuConnect() binds to this constructor rather than the one with optional
        /// flags, because C# prefers an overload that needs no default arguments. The call
        /// therefore goes through the storage-path constructor with the default path.
        /// </summary>
        public SesuConnect() : this(new DirectoryInfo(Constants.FncStoragePath))
        {
        }

        #endregion

        #region private fields for object

        /// <summary>
        /// One lock object per product code, shared by all instances. Concurrent GetUpdates calls
        /// for the same product are serialized, while different products run in parallel. The table
        /// grows by one entry for each distinct product code seen.
        /// </summary>
        private static readonly Dictionary<Guid, Object> LockObjects = new Dictionary<Guid, object>();
        /// <summary>
        /// Hands out the IConnect for a product code, version and language, rooted at
        /// FncStoragePath.
        /// </summary>
        private readonly ConnectDictionary _connectDictionary;
        /// <summary>
        /// Used only by Version, ClientId and StoragePath; null when creation failed or after
        /// Dispose.
        /// </summary>
        private IConnect _connectClient;
        private bool _disposed;

        #endregion

        private void CreateAgent()
        {
        }

        #region public properties
        public bool SkipMultiPlatformUpdates { get; private set; }

        public bool SkipWindowsAgentUpdates { get; private set; }

        public string Version
        {
            get { return (_connectClient == null ? "Version could not be retrieved" : _connectClient.Version); }
        }

        public string ClientId
        {
            get { return (_connectClient == null ? "Client Id could not be retrieved" : _connectClient.ClientId); }
        }

        public string StoragePath
        {
            get { return (_connectClient == null ? "Storage Path could not be retrieved" : _connectClient.StoragePath); }
        }



        #endregion

        #region destructor, Dispose

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Get Updates of a product from a given version - overload using default and standard settings
        /// </summary>
        public Collection<ISesuUpdate> GetUpdates(Guid productCode, string productVersion)
        {
            // Defaults to the Production server, LCID 1033 (English, United States) and automatic
            // platform detection.
            return GetUpdates(productCode, productVersion, NotificationServer.Production, new CultureInfo(1033), Platform.DetectAutomatically);
        }


        public Collection<ISesuUpdate> GetUpdates(Guid productCode, string productVersion, NotificationServer notificationServer)
        {
            return GetUpdates(productCode, productVersion, notificationServer, new CultureInfo(1033), Platform.DetectAutomatically);
        }
        /// <summary>
        /// Get Updates of a product from a given version - overload using default settings
        /// </summary>
        public Collection<ISesuUpdate> GetUpdates(Guid productCode, string productVersion,
                                                    NotificationServer notificationServer, CultureInfo cultureInfo)
        {
            return GetUpdates(productCode, productVersion, notificationServer, cultureInfo, Platform.DetectAutomatically);
        }

        /// <summary>
        /// Argument formatting runs before the try block. A null version or culture therefore
        /// surfaces as a plain ArgumentNullException and is not translated.
        /// </summary>
        public Collection<ISesuUpdate> GetUpdates(Guid productCode, string productVersion,
                                                    NotificationServer notificationServer, CultureInfo cultureInfo, Platform platform)
        {
            // The "B" format gives the braced 38-character form, upper-cased here in the invariant
            // culture.
            var formattedProductCode = productCode.ToString("B").ToUpper(CultureInfo.InvariantCulture);
            var formattedProductVersion = GetVersion(productVersion);
            // The culture is sent as its decimal LCID, e.g. 1033 becomes "1033".
            var formattedProductLanguage = GetCulture(cultureInfo);
            var formattedProductPlatform = GetPlatform(platform);
            string serverUrl = GetServerUrl(notificationServer);

            // As shown, GetServerUrl can produce "MOCKUP" only from the registry value. In that
            // case canned updates from MockupUpdate are returned without contacting a server or
            // taking a lock.
            if (serverUrl.Equals("MOCKUP", StringComparison.InvariantCultureIgnoreCase))
            {
                return MockupUpdate.GetUpdates(productCode, productVersion);
            }

            var updateCollection = new Collection<ISesuUpdate>();
            try
            {
                object lockObject;
                // The global table lock is held only for the lookup. The slow server query runs
                // under the per-product lock taken next.
                lock (LockObjects)
                {
                    if (LockObjects.ContainsKey(productCode))
                    {
                        lockObject = LockObjects[productCode];
                    }
                    else
                    {
                        lockObject = new Object();
                        LockObjects.Add(productCode, lockObject);
                    }
                }
                lock (lockObject)
                {
                    // With multiplatform updates skipped, the empty collection created above is
                    // returned.
                    if (!SkipMultiPlatformUpdates)
                    {
                        try
                        {
                            updateCollection = RetrieveMultiPlatformUpdates(formattedProductCode, formattedProductVersion,
                                                                         formattedProductLanguage, formattedProductPlatform, notificationServer);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("exception caught when calling RetrieveMultiPlatformUpdates: " +
                                         "type=" + ex.GetType() + ", msg=" + ex.Message);
                            // Only these two size-related messages are tolerated, leaving the
                            // collection empty. Any other exception is rethrown with its original
                            // stack to the catch clauses below.
                            if (!ex.Message.Contains("Provided data exceeds maximum size allowed") &&
                                !ex.Message.Contains("The size of provided data is incorrect"))
                            {
                                throw;
                            }
                        }
                    }
                    Logger.Info("GetUpdates: result count after RetrieveMultiPlatformUpdates is " + updateCollection.Count);
                }
            }
            catch (ServerErrorResponseException se)
            {
                // The first status entry decides the exception, because every branch throws. A
                // null or empty status list falls through to UnknownSesuException.
                if (se.StatusInformation != null)
                {
                    foreach (IStatusInformation status in se.StatusInformation)
                    {
                        switch (status.Code)
                        {
                            case MessageStatusCode.InvalidContentException:
                                throw new InvalidProductVersionException(productCode, productVersion, se);
                            case MessageStatusCode.InvalidContentHeaderProductCodeException:
                                throw new InvalidProductCodeException(productCode, se);
                            case MessageStatusCode.InvalidContentHeaderProductLanguageException:
                                throw new NotSupportedCultureException(cultureInfo, se);
                            default:
                                throw new UnknownSesuException(se);
                        }
                    }
                }
                throw new UnknownSesuException(se);
            }
            catch (ServerResponseException sre)
            {
                Logger.Error(sre.Message);
                // The server URL is resolved again here so the exception names the server that was
                // tried.
                throw new NoConnectionException(GetServerUrl(notificationServer), sre);
            }
            catch (InvalidProductLanguageException pe)
            {
                // Only a null-argument error code means an unsupported culture; every other code
                // becomes UnknownSesuException.
                ErrorCode errorCode = pe.ErrorCode;
                if (errorCode == ErrorCode.INVALID_NULL_ARGUMENT)
                {
                    throw new NotSupportedCultureException(cultureInfo, pe);
                }
                throw new UnknownSesuException(pe);
            }
            catch (ExternalCommException ece)
            {
                Logger.Error("ExternalCommException caught" + ece.Message);
                // Caution: String depending mechanism, but no other possibility to distinguish Not reachable and FNC internal error
                if (ece.Message.Contains("Timeout on connection to server"))
                {
                    // target server not reachable
                    throw new NoConnectionException(GetServerUrl(notificationServer), ece);
                }
                throw new UnknownSesuException(ece);
            }
            catch (COMException ce)
            {
                Logger.Error("COMException caught, Message=" + ce.Message);
                // Subtracts the COM interface-error base 0x80040000. For example, an ErrorCode of
                // 0x800432C9 gives 0x32C9, which is 13001.
                int relativeErrorNumber = (int)(ce.ErrorCode - unchecked((int)0x80040000));
                string converted = string.Format("ErrorCode=0x{0:x}, relativeErrorNumber={1}", ce.ErrorCode,
                                                 relativeErrorNumber);
                Logger.Error(converted);
                switch (relativeErrorNumber)
                {
                    // The not-registered codes throw only if nothing has been collected; otherwise
                    // the collected updates are returned.
                    case 13001: // product not registered at FNC server
                        Logger.Error("error means: product not registered at FNC server");
                        if (updateCollection.Count == 0)
                        {
                            throw new InvalidProductCodeException(productCode, ce);
                        }
                        break; // ignore multiplatform Exception
                    case 13003: // version not registered at FNC server
                        Logger.Error("error means: version not registered at FNC server");
                        if (updateCollection.Count == 0)
                        {
                            throw new InvalidProductVersionException(productCode, productVersion, ce);
                        }
                        break; // ignore multiplatform Exception
                    case 13033: // digital signature of FNC server was invalid
                        Logger.Error("error means: FNC server digitally signed its response with an untrusted certificate");
                        throw new UnknownSesuException(ce);
                    // 13002 has no mapping of its own and is handled exactly like any other
                    // unknown code.
                    case 13002:
                    default:
                        throw new UnknownSesuException(ce);
                }
            }
            return updateCollection;
        }


        /// <summary>
        /// The braced product code string is parsed back into a Guid for the ConnectDictionary
        /// lookup. The string form is kept for the connection's product calls.
        /// </summary>
        private Collection<ISesuUpdate> RetrieveMultiPlatformUpdates(string formattedProductCode, string formattedProductVersion,
                                                                    string formattedProductLanguage, string formattedProductPlatform, NotificationServer notificationServer)
        {
            IConnect connect;
            try
            {
                connect = _connectDictionary.GetIConnect(new Guid(formattedProductCode), formattedProductVersion, formattedProductLanguage);
            }
            catch (PublicConnectException pe)
            {
                Logger.Error("IConnect could not be created.");
                Logger.Error(pe.Message);
                Logger.Error("Code from FlxException: " + pe.Code);
                // This single error code, logged as a missing MAC address, becomes
                // NoConnectionException. That exception names the registry-configured server
                // rather than the requested one.
                if ((Int32)pe.ErrorCode == 0x73000093)
                {
                    Logger.Error("This device is not supported because there is no MAC address available");
                    throw new NoConnectionException(GetServerUrl(NotificationServer.FromRegistry), pe);
                }
                throw new UnknownSesuException(pe);
            }

            IProduct currentProduct;
            // A product not yet known to the connection is registered with the version, language
            // and platform. A known product is reused as it is, and its server and proxy settings
            // are applied again on every call.
            if (connect.GetProduct(formattedProductCode) == null)
            {
                currentProduct = connect.RegisterProduct(formattedProductCode, formattedProductVersion, formattedProductLanguage, formattedProductPlatform);
            }
            else
            {
                currentProduct = connect.GetProduct(formattedProductCode);
            }
            currentProduct.NotificationServer = GetServerUrl(notificationServer);
            // Default proxy credentials are always enabled. The explicit proxy address and
            // credentials are written only when a description is set; otherwise the product's
            // existing values are left untouched.
            currentProduct.Comm.ProxyUseDefaultCredentials = true;
            if (SesuProxyDescription != null)
            {
                currentProduct.Comm.ProxyServer = SesuProxyDescription.ProxyAddress;
                currentProduct.Comm.ProxyCredentials = SesuProxyDescription.ProxyCredential;
            }

            // This can return null, in which case the log line is skipped and an empty
            // collection is returned.
            var notifications = currentProduct.NotificationCollectionCreate(true);
            if (notifications != null)
            {
                Logger.Info(string.Format("RetrieveMultiPlatformUpdates: found {0} notifications for {1} - {2} - {3} on {4}",
                    notifications.Count, formattedProductCode, formattedProductVersion, formattedProductLanguage,
                currentProduct.NotificationServer));
            }

            var updates = new Collection<ISesuUpdate>();
            if (notifications == null)
            {
                return updates;
            }
            // Only INotificationUpdate items become updates; other notification kinds are dropped.
            // Each update is given this connection and the requested server.
            foreach (INotification item in notifications)
            {
                var update = item as INotificationUpdate;
                if (update != null)
                {
                    updates.Add(new MultiPlatformUpdate(update, this, notificationServer));
                }
            }
            return updates;
        }

        #endregion

        #region private methods

        /// <summary>
        /// A null culture throws ArgumentNullException; otherwise the LCID is formatted in the
        /// invariant culture, so no regional digits appear.
        /// </summary>
        private static string GetCulture(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo", "cultureInfo cannot be null");
            }
            return cultureInfo.LCID.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only null is rejected; the version text is passed on unchanged, without any format
        /// check.
        /// </summary>
        private static string GetVersion(string productVersion)
        {
            if (productVersion == null)
            {
                throw new ArgumentNullException("productVersion", "productVersion cannot be null");
            }
            return productVersion;
        }

        /// <summary>
        /// Unknown enum values and every registry failure fall back to the production URL.
        /// FromRegistry reads the 32-bit view of HKLM, so 64-bit Windows serves the value from the
        /// WOW6432Node branch. A missing key or missing ServerURL value also yields the production
        /// URL.
        /// </summary>
        public static string GetServerUrl(NotificationServer notificationServer)
        {
            // default to Production anyway
            string serverUrl = "https://update.vendor.example";
            switch (notificationServer)
            {
                case NotificationServer.Production:
                    serverUrl = "https://update.vendor.example";
                    break;
                case NotificationServer.Preproduction:
                    serverUrl = "http://update-pp.vendor.example";
                    break;
                case NotificationServer.FromRegistry:
                    try
                    {
                        using (var registryLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                        {
                            using (var key = registryLocalMachine.OpenSubKey(@"Software\ExampleVendor\Software Update\", false))
                            {
                                if (key != null)
                                {
                                    var server = key.GetValue("ServerURL", "https://update.vendor.example").ToString();
                                    serverUrl = server;
                                }
                            }
                        }
                    }
                    catch (SecurityException se)
                    {
                        Logger.Error("Security Exception when reading registry in GetServer, now working with PROD");
                        Logger.Error("Exception message was " + se.Message);
                        serverUrl = "https://update.vendor.example";
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Exception when reading registry in GetServer, now working with PROD");
                        Logger.Error("Exception type = " + e.GetType() + ", message = " + e.Message);
                        serverUrl = "https://update.vendor.example";
                    }
                    break;
                default:
                    // default to Production anyway
                    serverUrl = "https://update.vendor.example";
                    break;
            }
            return serverUrl;
        }



        /// <summary>
        /// Automatic detection and any unlisted value give null, which RetrieveMultiPlatformUpdates
        /// passes on to RegisterProduct.
        /// </summary>
        private static string GetPlatform(Platform platform)
        {
            switch (platform)
            {
                case Platform.Windows32Bit:
                    return "win32";
                case Platform.Windows64Bit:
                    return "win64";
                case Platform.DetectAutomatically:
                default:
                    return null;
            }
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // Disposal only drops the information connection. Version, ClientId and
                // StoragePath return placeholders afterwards, while GetUpdates keeps using
                // _connectDictionary.
                if (disposing && _connectClient != null)
                {
                    _connectClient = null;
                }
                // Marks the instance disposed, so repeated Dispose calls do nothing.
                _disposed = true;
            }
        }


        #endregion
    }
}
