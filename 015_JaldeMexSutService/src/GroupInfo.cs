/*
 * Accumulates usage data for one product code and group, then turns it into profile entries and
 * uploads them through a SesuDataCollector. Callers register at least one product version and fill
 * four product-level maps (numeric values, string values, additive counters and min/max/avg
 * trackers), plus per-application values and characteristics keyed by an application id. The
 * public fields and the parameterless constructor let XmlSerializer persist the whole object, with
 * SerializableDictionary handling the maps. UploadData reads all of this in one pass.
 * Product-level data is uploaded entry by entry, while application data is first folded across
 * applications, so only aggregates of it are uploaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using log4net;
using JaldeMex.SesuDataCollectorBrick;
using JaldeMex.SoftwareUpdate;
using JaldeMex.SutContracts;

namespace JaldeMex.SutService
{
    /// <summary>
    /// The public fields, plus ProductCode and GroupName written as XML attributes, form the
    /// persisted shape; renaming any of them changes the element or attribute names that
    /// XmlSerializer reads and writes.
    /// </summary>
    [Serializable]
    public class GroupInfo
    {
        [XmlAttribute]
        public Guid ProductCode { get; set; }
        [XmlAttribute]
        public string GroupName { get; set; }
        /// <summary>
        /// RegisterProductVersion keeps this list free of duplicates, and UploadData only uses the
        /// entry at index 0, so the first version registered is the one uploaded.
        /// </summary>
        public List<string> RegisteredProductVersions = new List<string>();
        public SerializableDictionary<string, double> NumericProductValues = new SerializableDictionary<string, double>();
        public SerializableDictionary<string, string> StringProductValues = new SerializableDictionary<string, string>();
        /// <summary>
        /// These are running totals: IncreaseProductCounter adds to them rather than replacing
        /// them.
        /// </summary>
        public SerializableDictionary<string, double> ProductCounters = new SerializableDictionary<string, double>();
        /// <summary>
        /// Holds one tracker per value name, updated in place by UpdateProductMinMaxAvgValue and
        /// uploaded as four entries.
        /// </summary>
        public SerializableDictionary<string, MinMaxAvgNou> ProductMinMaxAvgValues = new SerializableDictionary<string, MinMaxAvgNou>();
        /// <summary>
        /// Keyed by application id; an entry is created by the first Set call for that id and is
        /// never removed in this class.
        /// </summary>
        public SerializableDictionary<string, ApplicationInfo> ApplicationInfos = new SerializableDictionary<string, ApplicationInfo>();


        /// <summary>
        /// XmlSerializer needs this constructor, because it creates the object before filling its
        /// fields and attributes.
        /// </summary>
        public GroupInfo()
        {
        }

        public GroupInfo(Guid productCode, string groupName)
        {
            ProductCode = productCode;
            GroupName = groupName;
        }

        public void RegisterProductVersion(string productVersion)
        {
            if (!RegisteredProductVersions.Contains(productVersion))
            {
                RegisteredProductVersions.Add(productVersion);
            }
        }

        /// <summary>
        /// Inserts or overwrites, so the last value set for a name is the one uploaded.
        /// </summary>
        public void SetProductValue(string valueName, double value)
        {
            if (NumericProductValues.ContainsKey(valueName))
            {
                NumericProductValues[valueName] = value;
            }
            else
            {
                NumericProductValues.Add(valueName, value);
            }
        }

        public void SetProductValue(string valueName, string value)
        {
            if (StringProductValues.ContainsKey(valueName))
            {
                StringProductValues[valueName] = value;
            }
            else
            {
                StringProductValues.Add(valueName, value);
            }
        }

        /// <summary>
        /// Returns false for an unknown name, and the out value is then the sentinel -1.2345. That
        /// number could also be a stored value, so callers must check the result rather than the
        /// number.
        /// </summary>
        internal bool GetProductValue(string valueName, out double value)
        {
            var result = false;
            value = -1.2345;
            if (NumericProductValues.ContainsKey(valueName))
            {
                value = NumericProductValues[valueName];
                result = true;
            }

            return result;
        }

        /// <summary>
        /// On a miss, the out value is the empty string and the result is false.
        /// </summary>
        internal bool GetProductValue(string valueName, out string value)
        {
            var result = false;
            value = string.Empty;
            if (StringProductValues.ContainsKey(valueName))
            {
                value = StringProductValues[valueName];
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The first call stores the increment itself as the starting total. For example,
        /// increments of 2 and then 3 for the same name leave 5.
        /// </summary>
        public void IncreaseProductCounter(string valueName, double increment)
        {
            if (ProductCounters.ContainsKey(valueName))
            {
                ProductCounters[valueName] = ProductCounters[valueName] + increment;
            }
            else
            {
                ProductCounters.Add(valueName, increment);
            }
        }

        /// <summary>
        /// Gives -1 on a miss; as with the other getters, only the bool reliably tells a hit from a
        /// miss.
        /// </summary>
        internal bool GetProductCounter(string valueName, out double value)
        {
            var result = false;
            value = -1;
            if (ProductCounters.ContainsKey(valueName))
            {
                value = ProductCounters[valueName];
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The tracker is a reference type (GetProductMinMaxAvgValue can set it to null), so
        /// calling TakeNewValue on the stored instance updates the map without reassigning the
        /// entry. A name's first value goes to the constructor instead.
        /// </summary>
        internal void UpdateProductMinMaxAvgValue(string valueName, double value)
        {
            if (ProductMinMaxAvgValues.ContainsKey(valueName))
            {
                var minMaxAvg = ProductMinMaxAvgValues[valueName];
                minMaxAvg.TakeNewValue(value);
            }
            else
            {
                var minMaxAvg = new MinMaxAvgNou(value);
                ProductMinMaxAvgValues.Add(valueName, minMaxAvg);
            }
        }

        internal bool GetProductMinMaxAvgValue(string valueName, out MinMaxAvgNou minMaxAvg)
        {
            var result = false;
            minMaxAvg = null;
            if (ProductMinMaxAvgValues.ContainsKey(valueName))
            {
                minMaxAvg = ProductMinMaxAvgValues[valueName];
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Creates the ApplicationInfo for an unseen application id before storing the value, so
        /// this method never fails because the application is missing.
        /// </summary>
        internal void SetApplicationValue(string applicationId, string valueName, double value)
        {
            ApplicationInfo appInfo;
            if (ApplicationInfos.ContainsKey(applicationId))
            {
                appInfo = ApplicationInfos[applicationId];
            }
            else
            {
                appInfo = new ApplicationInfo();
                ApplicationInfos.Add(applicationId, appInfo);
            }

            if (appInfo.ApplicationValues.ContainsKey(valueName))
            {
                appInfo.ApplicationValues[valueName] = value;
            }
            else
            {
                appInfo.ApplicationValues.Add(valueName, value);
            }
        }

        /// <summary>
        /// Gives -1 and false if either the application id or the value name is absent.
        /// </summary>
        internal bool GetApplicationValue(string applicationId, string valueName, out double value)
        {
            var result = false;
            value = -1;
            if (ApplicationInfos.ContainsKey(applicationId))
            {
                var appInfo = ApplicationInfos[applicationId];
                if (appInfo.ApplicationValues.ContainsKey(valueName))
                {
                    value = appInfo.ApplicationValues[valueName];
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same lazy creation as SetApplicationValue but writes to the string
        /// characteristic map; both maps of one application live in the same ApplicationInfo.
        /// </summary>
        internal void SetApplicationCharacteristic(string applicationId, string characteristicName, string value)
        {
            ApplicationInfo appInfo;
            if (ApplicationInfos.ContainsKey(applicationId))
            {
                appInfo = ApplicationInfos[applicationId];
            }
            else
            {
                appInfo = new ApplicationInfo();
                ApplicationInfos.Add(applicationId, appInfo);
            }

            if (appInfo.ApplicationCharacteristics.ContainsKey(characteristicName))
            {
                appInfo.ApplicationCharacteristics[characteristicName] = value;
            }
            else
            {
                appInfo.ApplicationCharacteristics.Add(characteristicName, value);
            }
        }

        /// <summary>
        /// The miss value is the literal "not_found", which an application could also store, so the
        /// bool is what decides.
        /// </summary>
        internal bool GetApplicationCharacteristic(string applicationId, string characteristicName, out string value)
        {
            var result = false;
            value = "not_found";
            if (ApplicationInfos.ContainsKey(applicationId))
            {
                var appInfo = ApplicationInfos[applicationId];
                if (appInfo.ApplicationCharacteristics.ContainsKey(characteristicName))
                {
                    value = appInfo.ApplicationCharacteristics[characteristicName];
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false only when an exception escapes the body; failures of single entries are
        /// logged inside CreateProfileDataWithCatch and do not change the result.
        /// </summary>
        internal bool UploadData()
        {
            var result = true;

            // With no registered version, nothing is uploaded, yet the method still returns true.
            if (RegisteredProductVersions.Count == 0)
            {
                Global.Log.Error("UploadData: no version registered for product=" + ProductCode +
                                    ", group=" + GroupName);
                return result;
            }


            try
            {
                var productVersion = RegisteredProductVersions[0];
                Global.Log.Info("UploadData: started for productCode=" + ProductCode +
                    ", Version=" + productVersion + ", group=" + GroupName);

                // Each product gets its own storage folder, named by the Guid in "B" format, i.e.
                // hyphenated hex digits wrapped in braces.
                var folder = Path.Combine(SutGlobals.FncStorageFolder,
                    ProductCode.ToString("B"));
                var collector = new SesuDataCollector(new DirectoryInfo(folder), ProductCode, productVersion, null, null);
                // The fixed en-US format, created without user overrides, gives a '.' decimal
                // separator whatever the machine culture is. Six decimals and a group size of 0
                // drop thousands separators, so 1234.5 becomes "1234.500000".
                var nfi = (new CultureInfo("en-US", false)).NumberFormat;
                nfi.NumberDecimalDigits = 6;
                nfi.NumberGroupSizes = new[] { 0 };

                // String values go out unchanged under their own names; numeric values and
                // counters below use the fixed format.
                foreach (var pv in StringProductValues)
                {
                    CreateProfileDataWithCatch(collector, GroupName, pv.Key, pv.Value);
                    Global.Log.DebugFormat("Upload StringProductValue: group={0}, name={1}, value={2}", GroupName, pv.Key, pv.Value);
                }
                foreach (var pv in NumericProductValues)
                {
                    var value = pv.Value.ToString("N", nfi);
                    CreateProfileDataWithCatch(collector, GroupName, pv.Key, value);
                    Global.Log.DebugFormat("Upload NumericProductValue: group={0}, name={1}, value={2}", GroupName, pv.Key, value);
                }

                foreach (var pc in ProductCounters)
                {
                    var value = pc.Value.ToString("N", nfi);
                    CreateProfileDataWithCatch(collector, GroupName, pc.Key, value);
                    Global.Log.DebugFormat("Upload ProductCounter: group={0}, name={1}, value={2}", GroupName, pc.Key, value);
                }

                // Each tracker yields four entries named with the _MIN, _MAX, _AVG and _NOU
                // suffixes; the update count uses the default ToString, not nfi.
                foreach (var pm in ProductMinMaxAvgValues)
                {
                    var strMin = pm.Value.Min.ToString("N", nfi);
                    var strMax = pm.Value.Max.ToString("N", nfi);
                    var strAvg = pm.Value.Avg.ToString("N", nfi);
                    var strNou = pm.Value.NumberOfUpdates.ToString();
                    CreateProfileDataWithCatch(collector, GroupName, pm.Key + "_MIN", strMin);
                    CreateProfileDataWithCatch(collector, GroupName, pm.Key + "_MAX", strMax);
                    CreateProfileDataWithCatch(collector, GroupName, pm.Key + "_AVG", strAvg);
                    CreateProfileDataWithCatch(collector, GroupName, pm.Key + "_NOU", strNou);
                    Global.Log.DebugFormat("Upload ProductMinMaxAvgValue: group={0}, name={1}, min={2}, max={3}, avg={4}, nou={5}",
                        GroupName, pm.Key, strMin, strMax, strAvg, strNou);
                }

                // These helpers aggregate application data across all applications before the
                // single upload call below.
                CollectApplicationValues(collector, nfi);
                CollectApplicationCharacteristics(collector);

                Global.Log.Info("UploadData: before calling UploadProfileData for productCode=" + ProductCode +
                    ", Version=" + productVersion + ", group=" + GroupName);
                // Everything queued through CreateProfileData is sent in this one call; an
                // exception here reaches the catch and makes the result false.
                collector.Profile.UploadProfileData(true);
                Global.Log.Info("UploadData: finished for productCode=" + ProductCode +
                    ", Version=" + productVersion + ", group=" + GroupName);
            }
            catch (Exception ex)
            {
                Global.Log.Error("Exception in UploadData", ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Wraps a single CreateProfileData call, so a bad entry is logged and skipped instead of
        /// stopping the rest of the upload.
        /// </summary>
        internal void CreateProfileDataWithCatch(SesuDataCollector collector, string groupName, string valueName, string value)
        {
            try
            {
                collector.Profile.CreateProfileData(groupName, valueName, value);
            }
            catch(Exception ex)
            {
                Global.Log.Error("exception in SafeCreateProfileData", ex);
            }
        }
        /// <summary>
        /// Counts how many applications report each distinct value of one characteristic; the
        /// dictionary key is the value, and its count starts at 1.
        /// </summary>
        private class CharacteristicUsage
        {
            public Dictionary<string, int> _usages = new Dictionary<string, int>();

            public void IncreaseUsage(string value)
            {
                if (_usages.ContainsKey(value))
                {
                    _usages[value] = _usages[value] + 1;
                }
                else
                {
                    _usages.Add(value, 1);
                }
            }
        }

        /// <summary>
        /// Merges each value name across every application into one temporary tracker, then uploads
        /// min, max, average and count, using the _NOA suffix instead of _NOU. For example, app A
        /// with Mem=10 and app B with Mem=30 give one tracker built from 10 and then fed 30,
        /// uploaded as Mem_MIN, Mem_MAX, Mem_AVG and Mem_NOA. The stored per-application values are
        /// left unchanged.
        /// </summary>
        private void CollectApplicationValues(SesuDataCollector collector, NumberFormatInfo nfi)
        {
            var valuesMap = new Dictionary<string, MinMaxAvgNou>();
            foreach (var ai in ApplicationInfos.Values)
            {
                foreach (var av in ai.ApplicationValues)
                {
                    MinMaxAvgNou minMaxAvg;
                    if (valuesMap.ContainsKey(av.Key))
                    {
                        minMaxAvg = valuesMap[av.Key];
                        minMaxAvg.TakeNewValue(av.Value);
                    }
                    else
                    {
                        minMaxAvg = new MinMaxAvgNou(av.Value);
                        valuesMap.Add(av.Key, minMaxAvg);
                    }
                }
            }

            foreach (var vm in valuesMap)
            {
                var strMin = vm.Value.Min.ToString("N", nfi);
                var strMax = vm.Value.Max.ToString("N", nfi);
                var strAvg = vm.Value.Avg.ToString("N", nfi);
                var strNoa = vm.Value.NumberOfUpdates.ToString();

                CreateProfileDataWithCatch(collector, GroupName, vm.Key + "_MIN", strMin);
                CreateProfileDataWithCatch(collector, GroupName, vm.Key + "_MAX", strMax);
                CreateProfileDataWithCatch(collector, GroupName, vm.Key + "_AVG", strAvg);
                CreateProfileDataWithCatch(collector, GroupName, vm.Key + "_NOA", strNoa);

                Global.Log.DebugFormat("Upload ApplicationMinMaxAvgValue: group={0}, name={1}, min={2}, max={3}, avg={4}, noa={5}",
                    GroupName, vm.Key, strMin, strMax, strAvg, strNoa);
            }
        }

        /// <summary>
        /// Turns characteristics into usage counts: for each name and value, it uploads the number
        /// of applications holding that value under name_value. For example, two applications with
        /// Lang=de and one with Lang=en upload Lang_de=2 and Lang_en=1.
        /// </summary>
        private void CollectApplicationCharacteristics(SesuDataCollector collector)
        {
            var characMap = new Dictionary<string, CharacteristicUsage>();
            foreach (var ai in ApplicationInfos.Values)
            {
                foreach (var ac in ai.ApplicationCharacteristics)
                {
                    if (!characMap.ContainsKey(ac.Key))
                    {
                        characMap.Add(ac.Key, new CharacteristicUsage());
                    }
                    var cu = characMap[ac.Key];
                    cu.IncreaseUsage(ac.Value);
                }
            }

            foreach (var cm in characMap)
            {
                foreach (var cv in cm.Value._usages)
                {
                    CreateProfileDataWithCatch(collector, GroupName, cm.Key + "_" + cv.Key, cv.Value.ToString());
                    Global.Log.DebugFormat("Upload AppicationCharacteristics: group={0}, name={1}, value={2}",
                        GroupName, cm.Key + "_" + cv.Key, cv.Value);
                }
            }
        }
    }
}
