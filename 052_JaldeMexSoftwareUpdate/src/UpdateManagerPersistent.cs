/*
 * Keeps the per-update flags and the last notification times in one in-memory PersistentState.
 * That state is loaded lazily from XML on first access and written back in full after every
 * change. Each method that touches the state takes the same lock, finds or creates the entry for
 * the update's Id through GetState, and saves at once if it changed something. Errors from reading
 * or writing the file are logged and swallowed, and a missing or unreadable file yields empty
 * state. The implicit-download check is separate: it only compares the update's size with a limit
 * taken from a callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using JaldeMex.SesuBrick;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// What the update windows remember per update across starts (seen, hidden, downloaded file)
    /// and when the user was last told about each kind of update. Kept in UpdateStates.xml in the
    /// local app data folder.
    /// </summary>
    public static class UpdateManagerPersistent
    {
        /// <summary>
        /// One entry per update Id. XmlAttribute writes Id and the two flags as attributes, while
        /// DownloadedFile becomes a child element. A new entry has both flags false and no file.
        /// </summary>
        public class UpdateState
        {
            [XmlAttribute] public string Id { get; set; }
            [XmlAttribute] public bool AlreadySeen { get; set; }
            [XmlAttribute] public bool Hidden { get; set; }
            public string DownloadedFile { get; set; }
        }

        /// <summary>
        /// When the user was last told about one kind of update; SetLastInfoTimeAndSave keeps at
        /// most one entry per Kind.
        /// </summary>
        public class InfoTime
        {
            [XmlAttribute] public InformOnUpdateKind Kind { get; set; }
            [XmlAttribute] public DateTime Time { get; set; }
        }

        /// <summary>
        /// Root object of UpdateStates.xml. The field initializers give empty lists when there is
        /// no file or the file lacks those elements.
        /// </summary>
        public class PersistentState
        {
            public List<UpdateState> Updates = new List<UpdateState>();
            public List<InfoTime> LastInfoTimes = new List<InfoTime>();
        }

        /// <summary>
        /// Guards _state and the file; every method that reads or changes State holds it.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// Null until first use. State then fills it from the file once, and all later changes go
        /// to this object.
        /// </summary>
        private static PersistentState _state;

        /// <summary>
        /// Largest download (bytes) that may start without the user; set by the download settings.
        /// </summary>
        public static Func<long> GetMaxImplicitDownloadSizeCallback { get; set; }

        private static string FilePath
        {
            get { return Path.Combine(Constants.SesuLocalAppDataDirectory, "UpdateStates.xml"); }
        }

        private static PersistentState State
        {
            get
            {
                // Callers already hold Lock, so only one thread reaches Load.
                if (_state == null)
                {
                    _state = Load();
                }
                return _state;
            }
        }

        private static PersistentState Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (var stream = File.OpenRead(FilePath))
                    {
                        return (PersistentState)new XmlSerializer(typeof(PersistentState)).Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                // A corrupt or unreadable file is logged and replaced by empty state in memory,
                // and the next Save overwrites it.
                Global.Log.Error("UpdateManagerPersistent: could not read " + FilePath, ex);
            }
            return new PersistentState();
        }

        private static void Save()
        {
            try
            {
                // Creates the folder if it is missing. File.Create then truncates any existing
                // file, so the whole state is rewritten.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (var stream = File.Create(FilePath))
                {
                    new XmlSerializer(typeof(PersistentState)).Serialize(stream, State);
                }
            }
            catch (Exception ex)
            {
                Global.Log.Error("UpdateManagerPersistent: could not write " + FilePath, ex);
            }
        }

        private static UpdateState GetState(ISesuUpdate update)
        {
            // Linear search by Id. A missing entry is added to memory but is written only when a
            // setter calls Save, so reads such as IsNew can add unsaved entries.
            var state = State.Updates.FirstOrDefault(s => s.Id == update.Id);
            if (state == null)
            {
                state = new UpdateState { Id = update.Id };
                State.Updates.Add(state);
            }
            return state;
        }

        public static bool IsNew(ISesuUpdate update)
        {
            // An update counts as new until SetToAlreadySeen runs for its Id.
            lock (Lock) { return !GetState(update).AlreadySeen; }
        }

        public static void SetToAlreadySeen(ISesuUpdate update)
        {
            lock (Lock)
            {
                GetState(update).AlreadySeen = true;
                Save();
            }
        }

        public static bool IsHidden(ISesuUpdate update)
        {
            lock (Lock) { return GetState(update).Hidden; }
        }

        public static void SetHiddenState(ISesuUpdate update, bool hidden)
        {
            lock (Lock)
            {
                GetState(update).Hidden = hidden;
                Save();
            }
        }

        public static bool IsFullyDownloaded(ISesuUpdate update)
        {
            lock (Lock)
            {
                var file = GetState(update).DownloadedFile;
                // Both a recorded path and the file on disk are required. A deleted file makes the
                // update count as not downloaded, while GetDownloadedFile still returns the path.
                return !string.IsNullOrEmpty(file) && File.Exists(file);
            }
        }

        public static string GetDownloadedFile(ISesuUpdate update)
        {
            lock (Lock) { return GetState(update).DownloadedFile; }
        }

        public static void SetFullyDownloaded(ISesuUpdate update, string downloadedFile)
        {
            lock (Lock)
            {
                GetState(update).DownloadedFile = downloadedFile;
                Save();
            }
        }

        /// <summary>
        /// An update may be downloaded without the user when it is not larger than the limit of
        /// the download settings.
        /// </summary>
        public static bool IsAllowedForImplicitDownload(ISesuUpdate update)
        {
            var callback = GetMaxImplicitDownloadSizeCallback;
            // No callback means no limit, because with long.MaxValue every size passes. Example: a
            // limit of 1000 allows a DownloadSize of 1000 but not 1001.
            var maxSize = callback == null ? long.MaxValue : callback();
            return update.DownloadSize <= maxSize;
        }

        public static DateTime? GetLastInfoTime(InformOnUpdateKind kind)
        {
            lock (Lock)
            {
                var infoTime = State.LastInfoTimes.FirstOrDefault(t => t.Kind == kind);
                // Null when the user has never been told about this kind, or after
                // ResetLastInfoTimesAndSave.
                return infoTime == null ? null : infoTime.Time;
            }
        }

        public static void SetLastInfoTimeAndSave(InformOnUpdateKind kind, DateTime time)
        {
            lock (Lock)
            {
                // Removing first means the new time replaces the old one instead of adding a
                // second entry.
                State.LastInfoTimes.RemoveAll(t => t.Kind == kind);
                State.LastInfoTimes.Add(new InfoTime { Kind = kind, Time = time });
                Save();
            }
        }

        /// <summary>
        /// Forgets when the user was told about updates, so the next check tells again.
        /// </summary>
        public static void ResetLastInfoTimesAndSave()
        {
            lock (Lock)
            {
                State.LastInfoTimes.Clear();
                Save();
            }
        }
    }
}
