/*
 * A singleton that keeps per-product, per-group statistics in memory, persists them to one binary
 * file and uploads them. Callers reach a group through AccessGroup, which creates it on demand and
 * marks the data dirty. The save worker writes only when that dirty flag is set. The upload worker
 * uploads a snapshot of the groups. LoadPersistentData is meant to run before
 * StartBackgroundWorkers, and SaveBeforeShutdown ends both loops and writes a final save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using JaldeMex.SoftwareUpdate;
using JaldeMex.SutContracts;

namespace JaldeMex.SutService
{
    /// <summary>
    /// Holds the statistics of all products and groups, keeps them in the service's data folder and
    /// uploads them. A save worker writes changed data every CycleTimeSaveWorker ms, an upload
    /// worker uploads every group every CycleTimeUploadWorker ms.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// The shared instance stores its file in the service's data folder.
        /// </summary>
        private static readonly DataManager _instance = new DataManager(SutGlobals.ServiceDataFolder);

        /// <summary>
        /// Guards _groupInfos and _dataChanged for callers and both workers.
        /// </summary>
        private readonly object _dataLock = new object();
        /// <summary>
        /// Signalled to end the worker loops; also serves as their timed wait.
        /// </summary>
        private readonly ManualResetEvent _stopWorkers = new ManualResetEvent(false);
        private readonly string _dataFolder;
        private List<GroupInfo> _groupInfos = new List<GroupInfo>();
        /// <summary>
        /// Set by any group creation, version registration or changing request; cleared after a
        /// successful load or save.
        /// </summary>
        private bool _dataChanged;
        private Thread _saveWorker;
        private Thread _uploadWorker;

        /// <summary>
        /// Internal so another folder can be given instead of the service folder.
        /// </summary>
        internal DataManager(string dataFolder)
        {
            _dataFolder = dataFolder;
            // 5 * 60 * 1000 = 300,000 ms, five minutes.
            CycleTimeSaveWorker = 5 * 60 * 1000;
            // 24 * 60 * 60 * 1000 = 86,400,000 ms, one day.
            CycleTimeUploadWorker = 24 * 60 * 60 * 1000;
        }

        public static DataManager Instance
        {
            get { return _instance; }
        }

        public int CycleTimeSaveWorker { get; set; }

        public int CycleTimeUploadWorker { get; set; }

        public string DataFilePath
        {
            get { return Path.Combine(_dataFolder, "SutData.bin"); }
        }

        /// <summary>
        /// Runs a request on the group the selector names, creating the group on first use and
        /// registering the selector's version with it.
        /// </summary>
        internal T AccessGroup<T>(GroupSelector selector, bool changesData, Func<GroupInfo, T> request)
        {
            lock (_dataLock)
            {
                // A group is identified by the pair of product code and group name.
                var groupInfo = _groupInfos.FirstOrDefault(g => g.ProductCode == selector.ProductCode && g.GroupName == selector.GroupName);
                if (groupInfo == null)
                {
                    groupInfo = new GroupInfo(selector.ProductCode, selector.GroupName);
                    _groupInfos.Add(groupInfo);
                    _dataChanged = true;
                }
                // Each non-empty version is registered once per group.
                if (!string.IsNullOrEmpty(selector.ProductVersion) && !groupInfo.RegisteredProductVersions.Contains(selector.ProductVersion))
                {
                    groupInfo.RegisterProductVersion(selector.ProductVersion);
                    _dataChanged = true;
                }
                // The request runs inside the lock. If it throws, the changesData flag below is
                // not applied.
                var result = request(groupInfo);
                _dataChanged |= changesData;
                return result;
            }
        }

        internal void AccessGroup(GroupSelector selector, Action<GroupInfo> request)
        {
            // A request without a result always counts as a change.
            AccessGroup(selector, true, groupInfo => { request(groupInfo); return true; });
        }

        public int NumberOfGroups
        {
            get { lock (_dataLock) { return _groupInfos.Count; } }
        }

        /// <summary>
        /// Reads the data file; a missing file starts empty, an unreadable one is logged and also
        /// starts empty.
        /// </summary>
        public void LoadPersistentData()
        {
            lock (_dataLock)
            {
                try
                {
                    if (File.Exists(DataFilePath))
                    {
                        using (var stream = File.OpenRead(DataFilePath))
                        {
                            // The binder decides which types deserialization may resolve.
                            var formatter = new BinaryFormatter { Binder = SecureSerializationBinder.Instance };
                            _groupInfos = (List<GroupInfo>)formatter.Deserialize(stream);
                        }
                    }
                    Global.Log.Info("LoadPersistentData: " + _groupInfos.Count + " groups loaded from " + DataFilePath);
                }
                catch (Exception ex)
                {
                    Global.Log.Error("LoadPersistentData: could not read " + DataFilePath, ex);
                    _groupInfos = new List<GroupInfo>();
                }
                // Freshly loaded or reset data counts as unchanged, so the save worker does not
                // write it back at once.
                _dataChanged = false;
            }
        }

        public void SavePersistentData()
        {
            lock (_dataLock)
            {
                try
                {
                    Directory.CreateDirectory(_dataFolder);
                    // Writing to a temporary file first keeps the previous file intact when
                    // serialization fails.
                    var tempPath = DataFilePath + ".tmp";
                    using (var stream = File.Create(tempPath))
                    {
                        new BinaryFormatter().Serialize(stream, _groupInfos);
                    }
                    if (File.Exists(DataFilePath))
                    {
                        // File.Move throws when the target exists, hence the delete first.
                        File.Delete(DataFilePath);
                    }
                    File.Move(tempPath, DataFilePath);
                    // Cleared only on success, so a failed save is retried on the next save cycle.
                    _dataChanged = false;
                    Global.Log.Info("SavePersistentData: " + _groupInfos.Count + " groups saved to " + DataFilePath);
                }
                catch (Exception ex)
                {
                    Global.Log.Error("SavePersistentData: could not write " + DataFilePath, ex);
                }
            }
        }

        /// <summary>
        /// Uploads every group; returns false when one of them failed.
        /// </summary>
        public bool UploadAllData()
        {
            List<GroupInfo> groups;
            lock (_dataLock)
            {
                // The snapshot lets uploads run outside the lock.
                groups = new List<GroupInfo>(_groupInfos);
            }
            var result = true;
            foreach (var groupInfo in groups)
            {
                // &= evaluates every upload even after one has failed.
                result &= groupInfo.UploadData();
            }
            return result;
        }

        public void StartBackgroundWorkers()
        {
            // Reset lets the workers be started again after SaveBeforeShutdown set the event.
            _stopWorkers.Reset();
            // The cycle time is read anew for each wait, so changing the property takes effect
            // after the current wait.
            _saveWorker = StartWorker("SaveWorker", () => CycleTimeSaveWorker, () =>
            {
                bool changed;
                lock (_dataLock)
                {
                    changed = _dataChanged;
                }
                if (changed)
                {
                    SavePersistentData();
                }
            });
            _uploadWorker = StartWorker("UploadWorker", () => CycleTimeUploadWorker, () =>
            {
                Global.Log.Info("UploadWorker: uploading " + NumberOfGroups + " groups");
                Global.Log.Info("UploadWorker: upload " + (UploadAllData() ? "succeeded" : "failed"));
            });
        }

        private Thread StartWorker(string name, Func<int> cycleTime, Action job)
        {
            var thread = new Thread(() =>
            {
                // WaitOne returns true once stop is signalled, ending the loop. The first job runs
                // after one full cycle, not at start.
                while (!_stopWorkers.WaitOne(cycleTime()))
                {
                    try
                    {
                        job();
                    }
                    catch (Exception ex)
                    {
                        // A failing job is logged and the loop keeps running.
                        Global.Log.Error(name + ": exception caught", ex);
                    }
                }
            });
            thread.Name = name;
            // Background threads do not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Stops the workers and writes the data, so nothing collected since the last save is lost.
        /// </summary>
        public void SaveBeforeShutdown()
        {
            // Does not wait for the threads. A job already running finishes on its own, and the
            // save below waits for the lock like any other.
            _stopWorkers.Set();
            SavePersistentData();
        }
    }
}
