/*
 * Caches one IConnect for each product code, version and language triple, so repeated requests
 * return the same connection object. GetIConnect looks the triple up through
 * CheckIConnectAvailable. On a miss it makes sure a folder for that triple exists under the
 * storage root, builds an IConnect from the identity data and that folder, and records it with
 * AddIConnectToDictionary. That method creates whichever nesting levels are still missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FlxDotNetClient;

namespace JaldeMex.SesuBrick
{
    internal class ConnectDictionary
    {
        /// <summary>
        /// Root folder under which each triple gets its own folder.
        /// </summary>
        private readonly DirectoryInfo _fncStoragePath;
        /// <summary>
        /// Outer key is the product code, middle key the version, inner key the language. String
        /// keys use the default case-sensitive comparer, so "EN" and "en" become separate entries
        /// with separate folders.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<string, Dictionary<string, IConnect>>> _fncConnects = new Dictionary<Guid, Dictionary<string, Dictionary<string, IConnect>>>();

        /// <summary>
        /// Private, so only this class can reach the default storage root taken from Constants.
        /// </summary>
        private ConnectDictionary()
        {
            _fncStoragePath = new DirectoryInfo(Constants.FncStoragePath);
        }

        internal ConnectDictionary(DirectoryInfo fncStoragePath)
        {
            _fncStoragePath = fncStoragePath;
        }

        /// <summary>
        /// Returns null as soon as any of the three levels is missing; TryGetValue leaves
        /// flxConnect null on a miss.
        /// </summary>
        private IConnect CheckIConnectAvailable(Guid productCode, string productVersion, string productLanguage)
        {
            IConnect flxConnect = null;
            Dictionary<string, Dictionary<string, IConnect>> flxConnectPerVersion;
            if (_fncConnects.TryGetValue(productCode, out flxConnectPerVersion))
            {
                Dictionary<string, IConnect> flxConnectPerLanguage;
                if (flxConnectPerVersion.TryGetValue(productVersion, out flxConnectPerLanguage))
                {
                    flxConnectPerLanguage.TryGetValue(productLanguage, out flxConnect);
                }
            }

            return flxConnect;
        }

        internal IConnect GetIConnect(Guid productCode, string productVersion, string productLanguage)
        {
            IConnect flxConnect = CheckIConnectAvailable(productCode, productVersion, productLanguage);
            if (flxConnect == null)
            {
                // Folder name is the product code in braced upper-case form, then version and
                // language joined by underscores, such as "{…}_1.0_en". Path.Combine with a single
                // argument returns that string unchanged, so the separator is the literal
                // backslash.
                DirectoryInfo pinFileRootPath = new DirectoryInfo(Path.Combine(_fncStoragePath.FullName + @"\" + productCode.ToString("B").ToUpper() + "_" + productVersion + "_" + productLanguage));
                if (!pinFileRootPath.Exists)
                {
                    // CreateDirectory also creates missing parent folders, so the storage root
                    // does not need to exist beforehand.
                    Directory.CreateDirectory(pinFileRootPath.FullName);
                }

                flxConnect = ConnectFactory.GetConnect(IdentityClient.IdentityData, pinFileRootPath.FullName);
                // Reached only after the lookup missed, so the inner Add does not meet an existing
                // key on this path.
                AddIConnectToDictionary(flxConnect, productCode, productVersion, productLanguage);
            }
            else
            {
                Logger.Info("IConnect exist for ProductCode: " + productCode.ToString("B").ToUpper() + " and ProductVersion: " + productVersion + " and Language Code: " + productLanguage);
                Logger.Info("Use the existing IConnect");
            }

            return flxConnect;
        }

        /// <summary>
        /// Each Add throws ArgumentException if its key already exists. Callers must therefore
        /// check first, as GetIConnect does.
        /// </summary>
        private void AddIConnectToDictionary(IConnect connect, Guid productCode, string productVersion, string productLanguage)
        {
            Dictionary<string, Dictionary<string, IConnect>> flxConnectPerVersion;
            if (_fncConnects.TryGetValue(productCode, out flxConnectPerVersion))
            {
                Logger.Info("IConnect dictionary found for ProductCode: " + productCode.ToString("B").ToUpper());
                Dictionary<string, IConnect> flxConnectPerLanguage;
                if (flxConnectPerVersion.TryGetValue(productVersion, out flxConnectPerLanguage))
                {
                    Logger.Info("IConnect dictionary found for ProductVersion: " + productVersion);
                    flxConnectPerLanguage.Add(productLanguage, connect);
                    Logger.Info("Adding IConnect for ProductCode: " + productCode.ToString("B").ToUpper() + " and ProductVersion: " + productVersion + " and LanguageCode: " + productLanguage + " to existing dictionary");
                }
                else
                {
                    Logger.Info("IConnect dictionary not found for ProductVersion: " + productVersion);
                    Dictionary<string, IConnect> flxConnectForProductVersion = new Dictionary<string, IConnect>
                    {
                        {productLanguage, connect}
                    };
                    flxConnectPerVersion.Add(productVersion, flxConnectForProductVersion);
                    Logger.Info("Create new IConnect dictionary for ProductCode: " + productCode.ToString("B").ToUpper() + " and ProductVersion: " + productVersion + " and Language Code: " + productLanguage);
                }
            }
            else
            {
                Logger.Info("IConnect dictionary not found for ProductCode: " + productCode.ToString("B").ToUpper());
                Dictionary<string, IConnect> flxConnectForProductVersionLang = new Dictionary<string, IConnect>
                {
                    {productLanguage, connect}
                };
                Dictionary<string, Dictionary<string, IConnect>> flxConnectForProductCodeVersionLang = new Dictionary<string, Dictionary<string, IConnect>>
                {
                    {productVersion, flxConnectForProductVersionLang}
                };
                _fncConnects.Add(productCode, flxConnectForProductCodeVersionLang);
                Logger.Info("Create new IConnect dictionary for ProductCode: " + productCode.ToString("B").ToUpper() + " and ProductVersion: " + productVersion + " and Language Code: " + productLanguage);
            }
        }
    }
}
