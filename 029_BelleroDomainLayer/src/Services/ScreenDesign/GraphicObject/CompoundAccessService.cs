/*
 * Lazily catalogs compound object definitions, stored as .dat files under a CompoundObjects folder
 * in the application's base directory, and loads each definition's JSON on first request. The
 * first read of the type list scans every subfolder and records each file name without its
 * extension, with a null value meaning "not loaded yet". GetCompoundObjectData then fills that
 * slot by reading and deserializing the file, and returns the cached dictionary on later calls.
 * Names that are not in the catalog get a shared empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.ScreenDesign.GraphicObject
{
    internal sealed class CompoundAccessService : ICompoundAccessService
    {
        public CompoundAccessService()
        {
            // The field is static but is set here on each construction, so every instance sees the
            // folder most recently assigned.
            CompoundObjectsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CompoundObjects");
        }

        /// <summary>
        /// 複合オブジェクト定義リスト
        /// </summary>
        public IList<string> CompoundObjectTypes
        {
            get
            {
                if (objectData == null)
                {
                    objectData = new Dictionary<string, IDictionary<string, object>>();

                    // Dictionary.Add throws if two .dat files in different subfolders share a
                    // name, since both map to the same key.
                    Directory
                        .EnumerateFiles(CompoundObjectsDir, "*.dat", SearchOption.AllDirectories)
                        .ForEach(f =>
                        {
                            objectData.Add(Path.GetFileNameWithoutExtension(f), null);
                        });
                }
                // A new list is built on every read, so callers can't change the catalog through
                // it.
                return objectData.Keys.ToList();
            }
        }

        /// <summary>
        /// 指定種別の複合オブジェクト定義情報を取得する。
        /// </summary>
        /// <param name="type"> 複合オブジェクトの種別 </param>
        /// <returns>定義情報</returns>
        public IDictionary<string, object> GetCompoundObjectData(string type)
        {
            // Reading the property here also triggers the first scan, so objectData is non-null
            // from here on.
            if (!CompoundObjectTypes.Contains(type))
            {
                return NoData;
            }

            // 未ロード時はここで定義情報をロードする
            if (objectData.ContainsKey(type) && objectData[type] == null)
            {
                var path = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}.dat",
                    CompoundObjectsDir, Path.DirectorySeparatorChar, type);
                // Files in subfolders are not at the direct path, so the tree is searched again
                // and the first match is used.
                if (!File.Exists(path))
                {
                    path = Directory.EnumerateFiles(CompoundObjectsDir, type + ".dat", SearchOption.AllDirectories).First();
                }

                var fileData = string.Empty;
                using (var reader = File.OpenText(path))
                {
                    fileData = reader.ReadToEnd();
                }

                // If the JSON isn't an object, the cast yields null and the slot stays "not
                // loaded", so the next call reads the file again.
                objectData[type] = JsonHelper.Deserialize(fileData) as IDictionary<string, object>;
            }
            return objectData[type];
        }

        private static IDictionary<string, object> NoData = new Dictionary<string, object>();
        private static string CompoundObjectsDir;
        private IDictionary<string, IDictionary<string, object>> objectData;
    }
}
