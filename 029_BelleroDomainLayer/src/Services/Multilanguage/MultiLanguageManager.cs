// ******************************************************************
// 多语言实现
// ******************************************************************

namespace Bellero.DomainLayer.Services.Multilanguage
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Multilanguage;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Microsoft.VisualBasic.FileIO;

    /// <summary>
    /// 多语言管理器
    /// </summary>
    [CoverageExcludeAttribute]
    internal sealed class MultiLanguageManager : IMultiLanguageManager, IDictionarySerializer
    {
        /// <summary>
        /// Supplies CurrentProjectPath. OpenFile combines it with the file name chosen in the
        /// language dialog to build the path it opens.
        /// </summary>
        private IApplicationEnvService _applicationEnvService;

        /// <summary>
        /// All region and text data is read and written through this wrapper. It caches the region
        /// list and one text table per region, loading them lazily from the project folder's
        /// LanguageRegion and LanguageID{n}.lua scripts.
        /// </summary>
        private LanguageTableWrapper _languageTableWrapper;

        /// <summary>
        /// Backing field for the current region. The property setter validates against the region
        /// list, while InitializeData and Reload assign it directly.
        /// </summary>
        private int _selectedRegionID;

        /// <summary>
        /// Only passed on to the language selection dialog's view model in OpenFile.
        /// </summary>
        private IEventPublisher eventPublisher;

        private IScriptAccessService scriptService;

        /// <summary>
        /// Initializes a new instance of the MultiLanguageManager class.
        /// </summary>
        /// <param name="script">IScriptAccessServiceのインスタンス。</param>
        /// <param name="applicationService">IApplicationEnvServiceのインスタンス。</param>
        /// <param name="publisher">IEventPublisher publisher</param>
        public MultiLanguageManager(IScriptAccessService script, IApplicationEnvService applicationService, IEventPublisher publisher)
        {
            // All three dependencies are required, and each null is rejected before any field is
            // set, so a half-built manager never exists.
            if (script == null)
            {
                throw new ArgumentNullException(nameof(script));
            }

            if (applicationService == null)
            {
                throw new ArgumentNullException(nameof(applicationService));
            }

            if (publisher == null)
            {
                throw new ArgumentNullException(nameof(publisher));
            }

            // The wrapper's minimum region ID stays at its default of 0 until Reload calls
            // Initialize on it. Until then, region fallbacks in this class resolve to 0.
            this._languageTableWrapper = new LanguageTableWrapper(script, applicationService);
            this._applicationEnvService = applicationService;
            this.scriptService = script;
            this.eventPublisher = publisher;
        }

        /// <summary>
        /// RegionIDを取得/設定します。
        /// </summary>
        public int SelectedRegionID
        {
            get
            {
                return this._selectedRegionID;
            }

            set
            {
                // ValidateRegionID returns the value unchanged when a region with that ID exists,
                // and the minimum region ID otherwise. For example, with regions 1 and 2 loaded,
                // setting 5 stores the minimum instead.
                var v = this._languageTableWrapper.ValidateRegionID(value);
                if (this.SelectedRegionID != v)
                {
                    this._selectedRegionID = v;
                }
            }
        }

        /// <summary>
        /// Bulk set language to screen.
        /// </summary>
        /// <param name="screens">IEnumerable{IScreen}</param>
        public async void BindLanguageAsync(IEnumerable<IScreen> screens)
        {
            // A selected ID below the minimum is raised to it. For example, a selected ID of 0
            // with a minimum of 1 binds region 1.
            int regionId = this.SelectedRegionID >= this._languageTableWrapper.MinimumRegionID ? this.SelectedRegionID : this._languageTableWrapper.MinimumRegionID;
            // The maximum index is captured before scanning because scanning can append new text
            // entries and raise it. UpdateBindTargetObject compares against this snapshot to
            // decide whether every other region's file must also be rewritten.
            var preMaxIndex = this.GetMaxIndex();

            var targets = new List<Tuple<IProperty, IPropertyValue>>();
            // The screen traversal runs on a thread-pool task and fills targets only there. The
            // update below runs after the await, so it sees the complete list.
            await Task.Run(() =>
            {
                foreach (var item in screens)
                {
                    var ret = this.GetBindTargetObjects(item, regionId);
                    if (ret != null)
                    {
                        targets.AddRange(ret);
                    }
                }
            });

            // Writes the collected values into their properties, then saves the LanguageID files.
            this.UpdateBindTargetObject(targets, regionId, preMaxIndex);
        }

        /// <summary>
        /// リージョンIDに対するテキスト一覧をエクスポートします。
        /// </summary>
        /// <param name="regionId">リージョンID。</param>
        /// <param name="destinationPath">出力先のパス。</param>
        public void Export(int regionId, string destinationPath)
        {
            // Builds the tab-separated text here. The layout matches what Import reads back: a
            // header row, region metadata rows, a RegionID row, then one row per text index.
            var data = this._languageTableWrapper.GetExportData(regionId);

            // The file is overwritten rather than appended, and written as UTF-8 through
            // Encoding.UTF8.
            using (var writer = new StreamWriter(destinationPath, false, Encoding.UTF8))
            {
                var fcl = File.GetAccessControl(destinationPath);
                File.SetAccessControl(destinationPath, fcl);
                writer.Write(data);
            }
        }

        /// <summary>
        /// バインド対象オブジェクトを取得します。
        /// </summary>
        /// <param name="screen">IScreen。</param>
        /// <param name="regionId">リージョンID。</param>
        /// <returns>バインド対象オブジェクトのリスト。</returns>
        public List<Tuple<IProperty, IPropertyValue>> GetBindTargetObjects(IScreen screen, int regionId)
        {
            var targets = new List<Tuple<IProperty, IPropertyValue>>();
            // SetBindTarget walks the screen's object tree recursively and appends into the list
            // created here.
            this.SetBindTarget(regionId, screen, targets);
            return targets;
        }

        /// <summary>
        /// フォントサイズを取得します。
        /// </summary>
        /// <returns>フォントサイズ。</returns>
        public int GetFontSize()
        {
            // Returns 0 when the selected region is not in the region list. GetFontType behaves
            // the same way.
            return this._languageTableWrapper.GetFontSize(this.SelectedRegionID);
        }

        /// <summary>
        /// フォントタイプを取得します。
        /// </summary>
        /// <returns>フォントタイプ。</returns>
        public int GetFontType()
        {
            return this._languageTableWrapper.GetFontType(this.SelectedRegionID);
        }

        /// <summary>
        /// インデックス付きテキストの一覧を取得します。
        /// </summary>
        /// <returns>IIndexedText一覧。</returns>
        public IEnumerable<IIndexedText> GetIndexedTextList()
        {
            return this.GetIndexedTextList(this.SelectedRegionID);
        }

        /// <summary>
        /// リージョンIDを指定して対応するインデックス付きテキストの一覧を取得します。
        /// </summary>
        /// <param name="regionId">リージョンID。</param>
        /// <returns>リージョンIDに対応するインデックス付きテキストのリスト。</returns>
        public IEnumerable<IIndexedText> GetIndexedTextList(int regionId)
        {
            // The wrapper's GetTextTable substitutes an empty table when none can be loaded, so an
            // unknown region yields an empty list rather than null.
            return this._languageTableWrapper.GetIndexedTextList(regionId);
        }

        /// <summary>
        /// 多語テキストテーブルに設定されている最大インデックスを取得します。
        /// </summary>
        /// <returns>最大インデックス値。</returns>
        public int GetMaxIndex()
        {
            // The maximum is taken over the integer indexes of every region's table, and is never
            // below 0.
            return this._languageTableWrapper.GetMaxIndex();
        }

        /// <summary>
        /// リージョン情報一覧を取得します。
        /// </summary>
        /// <returns>IRegionInfo一覧。</returns>
        public IEnumerable<IRegionInfo> GetRegionInfoList()
        {
            return this._languageTableWrapper.GetRegionInfoList();
        }

        /// <summary>
        /// シリアライズ用のDictionaryを取得します。
        /// </summary>
        /// <returns>シリアライズ用のDictionary。</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // Produces the shape {"MultiLanguage": {"SelectedRegionID": id}}, which is the shape
            // InitializeData searches for when a project is loaded.
            var dic = new Dictionary<string, object>();

            var sub = new Dictionary<string, object>();
            sub.Add(nameof(this.SelectedRegionID), this.SelectedRegionID);

            dic.Add("MultiLanguage", sub);

            return dic;
        }

        /// <summary>
        /// インデックスを指定してテキストを取得します。
        /// </summary>
        /// <param name="index">テキストインデックス。</param>
        /// <returns>retrieved text</returns>
        public string GetText(int index)
        {
            // Backslashes are doubled first, and only then are newlines turned into a literal
            // backslash-n. In the other order, the backslash produced by the newline escape would
            // be doubled again. A fixed run of spaces is rewritten as the two characters
            // backslash-t.
            return this._languageTableWrapper.GetText(this.SelectedRegionID, index).Replace(@"\", @"\\").Replace("\n", @"\n").Replace("              ", @"\t");
        }

        /// <summary>
        /// 多語テキストテーブルファイルをインポートします。
        /// </summary>
        /// <param name="sourcePath">ファイルのフルパス。</param>
        /// <returns>インポートに成功すればtrueを返します。</returns>
        public bool Import(string sourcePath)
        {
            // The tab-separated file becomes a dictionary with integer keys for numeric first
            // columns and string keys otherwise. The wrapper's Import checks the metadata keys and
            // returns null when a required one is missing or invalid.
            var dic = this.ConvertCsvData(sourcePath);
            var id = this._languageTableWrapper.Import(dic);

            // The region script and that region's LanguageID file are written only on a successful
            // import, so a rejected file leaves the disk untouched and the method returns false.
            if (id.HasValue)
            {
                this._languageTableWrapper.Save(id.Value);
            }

            return id.HasValue;
        }

        /// <summary>
        /// シリアライズ用のオブジェクトから値を初期化します。
        /// </summary>
        /// <param name="data">シリアライズ用のオブジェクト。</param>
        public void InitializeData(IList<object> data)
        {
            // Missing data, a missing MultiLanguage section or a missing nested dictionary all
            // leave the current selection unchanged.
            if (data == null)
            {
                return;
            }

            var project = data.OfType<IDictionary<string, object>>().
                                FirstOrDefault(x => x.ContainsKey("MultiLanguage"));

            if (project == null)
            {
                return;
            }

            // Takes the first dictionary-valued entry of the matched dictionary, whichever key it
            // sits under.
            var dic = project.Values.OfType<IDictionary<string, object>>().FirstOrDefault();

            if (dic == null)
            {
                return;
            }

            object opt;

            int i;

            // Parsing the value's string form accepts both a boxed int and a numeric string. The
            // ID is stored without ValidateRegionID, so it is kept even if the region list has not
            // been loaded yet.
            if (dic.TryGetValue(nameof(this.SelectedRegionID), out opt) && int.TryParse(opt.ToString(), out i))
            {
                this.SetSelectedRegionIDBeforeLodingProject(i);
            }
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <returns>ファイルを開く時のステータス</returns>
        public FileOpenStatus OpenFile()
        {
            var regionList = this.GetRegionInfoList();

            // The dialog lists the regions and starts from the current selection. Its view model
            // exposes the chosen file as SelectedFile, whose second item is used as a path under
            // the project folder.
            var viewmodel = new SelectLanguageDialogViewModel(regionList, this.SelectedRegionID, this.scriptService, this.eventPublisher);

            var dialog = new SelectLanguageDialog(viewmodel);

            dialog.Owner = Application.Current.MainWindow;

            bool? dialogResult = dialog.ShowDialog();

            // A closed or cancelled dialog gives a null or false result. Both report Failure
            // before any file is touched.
            if (!dialogResult.HasValue || !dialogResult.Value)
            {
                return FileOpenStatus.Failure;
            }

            string filePath = Path.Combine(this._applicationEnvService.CurrentProjectPath, viewmodel.SelectedFile.Item2);

            // A missing file returns FileNotFound, and any exception from starting the process
            // returns OpenFailed.
            if (File.Exists(filePath))
            {
                try
                {
                    // Process.Start opens the file with its associated application. The using
                    // block only disposes the returned handle and does not wait for the process.
                    using (Process proc = Process.Start(filePath)) { }
                }
                catch
                {
                    return FileOpenStatus.OpenFailed;
                }
            }
            else
            {
                return FileOpenStatus.FileNotFound;
            }

            return FileOpenStatus.Success;
        }

        /// <summary>
        /// プロジェクト再読み込みを行います。
        /// </summary>
        public void Reload()
        {
            // Re-reads the region script, drops every cached text table so each is reloaded on
            // next use, and recomputes the minimum region ID from the fresh list.
            this._languageTableWrapper.Initialize();

            // If the selected region vanished from the reloaded list, the selection falls back to
            // the new minimum. For example, a selected 3 with regions 1 and 2 becomes 1.
            if (!this._languageTableWrapper.GetRegionInfoList().Any(x => x.RegionID == this._selectedRegionID))
            {
                this._selectedRegionID = this._languageTableWrapper.MinimumRegionID;
            }
        }

        /// <summary>
        /// バインド対象オブジェクトを更新します。
        /// </summary>
        /// <param name="targets">バインド対象オブジェクトのリスト。</param>
        /// <param name="regionId">リージョンID。</param>
        /// <param name="preMaxIndex">Indexの最大値</param>
        public void UpdateBindTargetObject(
            List<Tuple<IProperty, IPropertyValue>> targets,
            int regionId,
            int? preMaxIndex = null)
        {
            // A null or empty list returns early, so no LanguageID file is written in that case.
            if (targets == null || targets.Count <= 0)
            {
                return;
            }

            foreach (var tg in targets)
            {
                tg.Item1.Value = tg.Item2;
            }

            // Saves the bound region's text table to LanguageID{regionId}.lua.
            this._languageTableWrapper.SaveLanguageId(regionId);

            // ファイルの増分を反映
            if (preMaxIndex.HasValue && preMaxIndex.Value < this.GetMaxIndex())
            {
                this._languageTableWrapper.GetRegionInfoList()
                .Where(x => x.RegionID != regionId)
                .Select(x => x.RegionID)
                .ForEach(id => this._languageTableWrapper.SaveLanguageId(id));
            }
        }

        /// <summary>
        /// Dispatches on property.Type. String properties that are non-default and non-blank are
        /// looked up or added to the text tables. Struct recurses into its child properties, and
        /// StructList recurses into every child of every element collection. Any other type is
        /// ignored.
        /// </summary>
        private void AllocateBinding(int regionId, IProperty property, List<Tuple<IProperty, IPropertyValue>> targets)
        {
            if (property.Type == "String")
            {
                if (property.IsDefault)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(property.Value.ToString()))
                {
                    return;
                }

                var value = this.GetLanguageBindingValue(regionId, property);

                if (value == null)
                {
                    return;
                }

                targets.Add(new Tuple<IProperty, IPropertyValue>(property, value));
            }
            else if (property.Type == "Struct")
            {
                var s = property.Value as IPropertyCollectionCore;

                if (s == null)
                {
                    return;
                }

                foreach (var child in s.OfType<IProperty>())
                {
                    this.AllocateBinding(regionId, child, targets);
                }
            }
            else if (property.Type == "StructList")
            {
                var p = property.Value as IListProperty;

                if (p == null)
                {
                    return;
                }

                p.OfType<IPropertyCollectionCore>().ForEach(x =>
                {
                    foreach (var child in x)
                    {
                        this.AllocateBinding(regionId, child, targets);
                    }
                });
            }
        }

        /// <summary>
        /// The first line is read and discarded as the header. Each following row maps its first
        /// field to its second. For example, "12&lt;tab&gt;Hello" gives key 12 and
        /// "RegionName&lt;tab&gt;English" gives the string key RegionName. A row with only one
        /// field maps its key to an empty string. A repeated key makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<object, object> ConvertCsvData(string sourcePath)
        {
            var dic = new Dictionary<object, object>();

            using (var parser = new TextFieldParser(sourcePath))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(new string[] { "\t" });
                parser.TrimWhiteSpace = false; // Excel のセルの内容は TestFieldParser での自動トリムを拒否
                // Quotes are not treated as field enclosures, so quote characters stay part of the
                // text.
                parser.HasFieldsEnclosedInQuotes = false;

                if (!parser.EndOfData)
                {
                    parser.ReadFields();
                }

                while (!parser.EndOfData)
                {
                    var values = parser.ReadFields();

                    if (values == null || values.Length == 0)
                    {
                        continue;
                    }

                    int id;

                    var key = int.TryParse(values[0], out id) ? id : (object)values[0];
                    var value = values.Length >= 2 ? (object)values[1] : string.Empty;

                    dic.Add(key, value);
                }
            }

            return dic;
        }

        private IPropertyValue GetLanguageBindingValue(int regionId, IProperty property)
        {
            // Looks up an existing index whose stored text matches the value. The comparison
            // ignores case and escapes newlines on the stored side.
            var index = this._languageTableWrapper.GetTextTableIndex(regionId, property.Value.ToString());

            if (index < 0)
            {
                // An unknown text gets the next index after the maximum across all regions. For
                // example, a maximum of 120 gives 121. The text is stored under that index in
                // every region so indexes stay aligned between languages.
                index = this.GetMaxIndex() + 1; // インデックス最大値を増やす
                var allregion = this._languageTableWrapper.GetRegionInfoList().Select(x => x.RegionID);
                this._languageTableWrapper.SetTextTableValue(index, property.Value.ToString(), allregion.ToArray());
            }

            // 言語IDの新規発行を行いたくないので、仮のInterface戻り値を返却しておく。
            return null;
        }

        /// <summary>
        /// Depth-first walk: child objects are handled before this object's own properties, and all
        /// results accumulate in the same list.
        /// </summary>
        private void SetBindTarget(int regionId, IPropertyObject obj, List<Tuple<IProperty, IPropertyValue>> targets)
        {
            var children = obj.PropertyObjects;

            if (children != null && children.Count > 0)
            {
                foreach (var child in children)
                {
                    this.SetBindTarget(regionId, child, targets);
                }
            }

            foreach (var tempolary in obj.Properties)
            {
                this.AllocateBinding(regionId, tempolary, targets);
            }
        }

        /// <summary>
        /// Assigns without ValidateRegionID, because InitializeData may run before the region list
        /// matches the project.
        /// </summary>
        private void SetSelectedRegionIDBeforeLodingProject(int selectedRegionID)
        {
            this._selectedRegionID = selectedRegionID;
        }

        /// <summary>
        /// One region entry of the LanguageRegion script: its ID plus the name, language and font
        /// settings.
        /// </summary>
        internal class RegionInfo : IRegionInfo
        {
            internal RegionInfo(int regionID, string regionName, string languageName, int fontType, int fontSize)
            {
                this.RegionID = regionID;
                this.RegionName = regionName;
                this.LanguageName = languageName;
                this.FontType = fontType;
                this.FontSize = fontSize;
            }

            /// <summary>
            /// FontSize defaults to 16 when the key is absent. A missing name or language stays
            /// null, and a missing font type stays 0. The (int) casts succeed only for boxed int
            /// values; any other numeric type throws InvalidCastException.
            /// </summary>
            internal RegionInfo(int regionID, IDictionary<string, object> data)
            {
                this.RegionID = regionID;
                this.FontSize = 16;
                object setting;

                if (data.TryGetValue("RegionName", out setting))
                {
                    this.RegionName = setting.ToString();
                }

                if (data.TryGetValue("LanguageName", out setting))
                {
                    this.LanguageName = setting.ToString();
                }

                if (data.TryGetValue("FontType", out setting))
                {
                    this.FontType = (int)setting;
                }

                if (data.TryGetValue("FontSize", out setting))
                {
                    this.FontSize = (int)setting;
                }
            }

            public int FontSize { get; internal set; }

            public int FontType { get; internal set; }

            public string LanguageName { get; internal set; }

            public int RegionID { get; internal set; }

            public string RegionName { get; internal set; }

            /// <summary>
            /// Emits one Lua table entry such as `  [2] = { RegionName = "A", LanguageName = "B",
            /// FontType = 1, FontSize = 16, },`. Numbers are formatted with the invariant culture
            /// so the script does not depend on the machine locale.
            /// </summary>
            internal string GetScriptString()
            {
                var sb = new StringBuilder();

                sb.AppendFormat(CultureInfo.InvariantCulture, @"  [{0}] = ", this.RegionID.ToString(CultureInfo.InvariantCulture));
                sb.Append("{ ");
                sb.AppendFormat(CultureInfo.InvariantCulture, @"{0} = ""{1}"", ", nameof(this.RegionName), this.RegionName);
                sb.AppendFormat(CultureInfo.InvariantCulture, @"{0} = ""{1}"", ", nameof(this.LanguageName), this.LanguageName);
                sb.AppendFormat(CultureInfo.InvariantCulture, @"{0} = {1}, ", nameof(this.FontType), this.FontType.ToString(CultureInfo.InvariantCulture));
                sb.AppendFormat(CultureInfo.InvariantCulture, @"{0} = {1}, ", nameof(this.FontSize), this.FontSize.ToString(CultureInfo.InvariantCulture));
                sb.Append("},");

                return sb.ToString();
            }
        }

        /// <summary>
        /// One region's text table. Integer keys are text indexes, and string keys hold other
        /// entries such as RegionID.
        /// </summary>
        internal class TextTable
        {
            /// <summary>
            /// Holds the dictionary given to SetContents or the constructors by reference. Later
            /// changes made by the caller to that dictionary are visible here.
            /// </summary>
            private IDictionary<object, object> _contents;

            private List<int> _indexes = new List<int>();

            internal TextTable(int regionID)
            {
                this.RegionID = regionID;
            }

            internal TextTable(int regionID, IDictionary<object, object> data)
            {
                this.RegionID = regionID;
                this.SetContents(data);
            }

            /// <summary>
            /// Requires a RegionID entry holding a boxed int, and throws ArgumentException when it
            /// is absent.
            /// </summary>
            internal TextTable(IDictionary<object, object> data)
            {
                object region;

                if (data.TryGetValue("RegionID", out region))
                {
                    this.RegionID = (int)region;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Contents = data;
            }

            /// <summary>
            /// Returns a deferred query over the integer keys. It is evaluated when enumerated, so
            /// it reflects entries added afterwards, as GetMaxIndex relies on.
            /// </summary>
            public IEnumerable<int> Indexes
            {
                get
                {
                    if (this._contents == null)
                    {
                        return new List<int>();
                    }

                    return this._contents.Where(x => x.Key is int).Select(x => (int)x.Key);
                }
            }

            internal IDictionary<object, object> Contents
            {
                get
                {
                    // Lazily creates an empty dictionary, so SetValue and the lookups never meet a
                    // null table.
                    if (this._contents == null)
                    {
                        this._contents = new Dictionary<object, object>();
                    }

                    return this._contents;
                }

                private set
                {
                    this._contents = value;
                }
            }

            internal int RegionID { get; private set; }

            internal int GetIndex(object value)
            {
                // Only integer keys are searched. When nothing matches, the default pair's key is
                // null and -1 is returned. For example, a stored "OK" matches a search for "ok".
                var ret = this.Contents.FirstOrDefault(x => x.Key is int &&
                    string.Compare(x.Value.ToString().Replace("\n", @"\n"), value.ToString(), StringComparison.OrdinalIgnoreCase) == 0).Key;

                return ret != null ? (int)ret : -1;
            }

            internal IList<IIndexedText> GetIndexedTextList()
            {
                List<IIndexedText> indexedTexts = new List<IIndexedText>();
                // Only entries whose value is a string are listed; non-string values under integer
                // keys are left out.
                foreach (var item in this.Contents.Where(x => x.Key is int && x.Value is string))
                {
                    indexedTexts.Add(new IndexedText((int)item.Key, (string)item.Value));
                }

                return indexedTexts;
            }

            /// <summary>
            /// Produces the LanguageID script. It starts with RegionID, then lists the
            /// integer-keyed texts in ascending order, then the other string-keyed entries, and
            /// ends with return RegionTexts. String values are quoted with newlines and double
            /// quotes escaped.
            /// </summary>
            internal string GetScriptString()
            {
                StringBuilder sb = new StringBuilder();

                const string FORMAT = "  {0} = {1},";

                sb.AppendLine("RegionTexts =");
                sb.AppendLine("{");
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, FORMAT, nameof(this.RegionID), this.RegionID.ToString(CultureInfo.InvariantCulture)));

                foreach (var entry in this.Contents.Where(x => x.Key is int).OrderBy(x => x.Key))
                {
                    var key = "[" + entry.Key.ToString() + "]";
                    var value = entry.Value.ToString();

                    if (entry.Value is string)
                    {
                        value = "\"" + value.Replace("\n", @"\n").Replace("\"", @"\""") + "\"";
                    }

                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, FORMAT, key, value));
                }

                // RegionID is skipped here because it was already written as the first entry.
                foreach (var entry in this.Contents.Where(x => x.Key is string && x.Key.ToString() != "RegionID"))
                {
                    var key = entry.Key.ToString();
                    var value = entry.Value.ToString();

                    if (entry.Value is string)
                    {
                        value = "\"" + value.Replace("\n", @"\n").Replace("\"", @"\""") + "\"";
                    }

                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, FORMAT, key, value));
                }

                sb.AppendLine("}");
                sb.AppendLine(string.Empty);
                sb.AppendLine("return RegionTexts");

                return sb.ToString();
            }

            /// <summary>
            /// Returns an empty string when the index is absent.
            /// </summary>
            internal string GetText(int index)
            {
                string text = string.Empty;
                object t;

                if (this.Contents.TryGetValue(index, out t))
                {
                    text = t.ToString();
                }

                return text;
            }

            internal void SetContents(IDictionary<object, object> data)
            {
                if (data == null)
                {
                    throw new ArgumentNullException();
                }

                object region;

                // A RegionID entry in the data must equal this table's region, or
                // ArgumentException is thrown. Data without a RegionID key is accepted as is.
                if (data.TryGetValue("RegionID", out region) && (int)region != this.RegionID)
                {
                    throw new ArgumentException();
                }

                this.Contents = data;
            }

            /// <summary>
            /// Adds the index if missing, otherwise overwrites its value.
            /// </summary>
            internal void SetValue(int index, object value)
            {
                if (this.Contents.ContainsKey(index))
                {
                    this.Contents[index] = value;
                }
                else
                {
                    this.Contents.Add(index, value);
                }
            }

            private class IndexedText : IIndexedText
            {
                internal IndexedText(int index, string text)
                {
                    this.Index = index;
                    this.Text = text;
                }

                public int Index { get; set; }

                public string Text { get; set; }
            }
        }

        private class LanguageTableWrapper
        {
            private IApplicationEnvService _applicationEnvService;

            /// <summary>
            /// Set only by Initialize, as the smaller of 1 and the lowest region ID.
            /// </summary>
            private int _minRegionID;

            private IList<RegionInfo> _regionTable;

            private IScriptAccessService _scriptAccessService;

            private IDictionary<int, TextTable> _textTables;

            internal LanguageTableWrapper(IScriptAccessService script, IApplicationEnvService env)
            {
                this._scriptAccessService = script;
                this._applicationEnvService = env;
            }

            internal int MinimumRegionID => this._minRegionID;

            private IList<RegionInfo> RegionTable
            {
                get
                {
                    // An empty list is treated as not loaded, so a project without regions
                    // re-scans the folder on every access.
                    if (this._regionTable == null || this._regionTable.Count == 0)
                    {
                        this.GetRegionTable();
                    }

                    return this._regionTable;
                }
            }

            private IDictionary<int, TextTable> TextTables
            {
                get
                {
                    if (this._textTables == null)
                    {
                        this._textTables = new Dictionary<int, TextTable>();
                    }

                    return this._textTables;
                }
            }

            /// <summary>
            /// Example output for region 2: "Key&lt;tab&gt;Value", "RegionName&lt;tab&gt;…",
            /// "LanguageName&lt;tab&gt;…", "FontType&lt;tab&gt;1", "FontSize&lt;tab&gt;16",
            /// "RegionID&lt;tab&gt;2", then "1&lt;tab&gt;text" rows in index order. Newlines inside
            /// values are written as backslash-n so each entry stays on one line.
            /// </summary>
            public string GetExportData(int regionId)
            {
                var sb = new StringBuilder();

                var format = "{0}\t{1}";

                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, "Key", "Value"));

                var region = this.RegionTable.FirstOrDefault(x => x.RegionID == regionId);

                // An unknown region exports only the header row.
                if (region == null)
                {
                    return sb.ToString();
                }

                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, nameof(region.RegionName), region.RegionName));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, nameof(region.LanguageName), region.LanguageName));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, nameof(region.FontType), region.FontType.ToString(CultureInfo.InvariantCulture)));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, nameof(region.FontSize), region.FontSize.ToString(CultureInfo.InvariantCulture)));

                var table = this.GetTextTable(regionId);

                if (table == null)
                {
                    return sb.ToString();
                }

                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, nameof(table.RegionID), table.RegionID.ToString(CultureInfo.InvariantCulture)));

                foreach (var content in table.Contents.Where(x => x.Key is int).OrderBy(x => x.Key))
                {
                    var value = content.Value.ToString();

                    if (content.Value is string)
                    {
                        value = value.Replace("\n", @"\n");
                    }

                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, content.Key.ToString(), value));
                }

                foreach (var content in table.Contents.Where(x => x.Key is string && x.Key.ToString() != "RegionID"))
                {
                    var value = content.Value.ToString();

                    if (content.Value is string)
                    {
                        value = value.Replace("\n", @"\n");
                    }

                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, content.Key.ToString(), value));
                }

                return sb.ToString();
            }

            /// <summary>
            /// RegionName, LanguageName, an integer FontType and an integer RegionID are all
            /// required, and any missing one returns null. FontSize falls back to 16 when missing
            /// or not numeric. Values read from the file are strings, so the numbers are parsed
            /// from ToString.
            /// </summary>
            public int? Import(Dictionary<object, object> dic)
            {
                string name = string.Empty;
                string language = string.Empty;
                int type = 0;
                int size = 0;
                int regionID = 0;

                if (!dic.ContainsKey(nameof(RegionInfo.RegionName)))
                {
                    return null;
                }

                if (!dic.ContainsKey(nameof(RegionInfo.LanguageName)))
                {
                    return null;
                }

                if (!dic.ContainsKey(nameof(RegionInfo.FontType)) || !int.TryParse(dic[nameof(RegionInfo.FontType)].ToString(), out type))
                {
                    return null;
                }

                if (!dic.ContainsKey(nameof(RegionInfo.RegionID)) || !int.TryParse(dic[nameof(RegionInfo.RegionID)].ToString(), out regionID))
                {
                    return null;
                }

                if (!dic.ContainsKey(nameof(RegionInfo.FontSize)) || !int.TryParse(dic[nameof(RegionInfo.FontSize)].ToString(), out size))
                {
                    size = 16;
                }

                name = dic[nameof(RegionInfo.RegionName)].ToString();
                language = dic[nameof(RegionInfo.LanguageName)].ToString();

                // The metadata keys are removed so the remaining entries, mostly integer-indexed
                // texts, become the region's text table contents.
                dic.Remove(nameof(RegionInfo.RegionName));
                dic.Remove(nameof(RegionInfo.LanguageName));
                dic.Remove(nameof(RegionInfo.FontType));
                dic.Remove(nameof(RegionInfo.FontSize));
                dic.Remove(nameof(RegionInfo.RegionID));

                var reg = this.RegionTable.FirstOrDefault(x => x.RegionID == regionID);

                // A new region is appended to the list and gets a new cached table. An existing
                // region is updated in place and its table contents are replaced.
                if (reg == null)
                {
                    this.RegionTable.Add(new RegionInfo(regionID, name, language, type, size));
                    this.TextTables.Add(regionID, new TextTable(regionID, dic));
                }
                else
                {
                    reg.RegionName = name;
                    reg.LanguageName = language;
                    reg.FontType = type;
                    reg.FontSize = size;
                    // RegionID was removed from dic above, so SetContents' region check always
                    // passes here.
                    this.GetTextTable(regionID).SetContents(dic);
                }

                return regionID;
            }

            /// <summary>
            /// フォントサイズを取得します。
            /// </summary>
            /// <param name="regionID">リージョンID。</param>
            /// <returns>フォントサイズ。</returns>
            internal int GetFontSize(int regionID)
            {
                var fontSize = 0;

                if (this.RegionTable != null)
                {
                    RegionInfo ri = this.RegionTable.FirstOrDefault(x => x.RegionID == regionID);

                    if (ri != null)
                    {
                        fontSize = ri.FontSize;
                    }
                }

                return fontSize;
            }

            internal int GetFontType(int regionID)
            {
                var fontType = 0;

                if (this.RegionTable != null)
                {
                    RegionInfo ri = this.RegionTable.FirstOrDefault(x => x.RegionID == regionID);

                    if (ri != null)
                    {
                        fontType = ri.FontType;
                    }
                }

                return fontType;
            }

            /// <summary>
            /// インデックス付きテキストの一覧を取得します。
            /// </summary>
            /// <param name="regionID">リージョンID。</param>
            /// <returns>IIndexedText一覧。</returns>
            internal IList<IIndexedText> GetIndexedTextList(int regionID)
            {
                var textTable = this.GetTextTable(regionID);
                var indexedText = textTable.GetIndexedTextList();
                return indexedText;
            }

            /// <summary>
            /// 多語テキストテーブルに設定されている最大インデックスを取得します。
            /// </summary>
            /// <returns>最大インデックス値。</returns>
            internal int GetMaxIndex()
            {
                // Seeding with 0 keeps Max from throwing on an empty sequence and makes 0 the
                // result when no region has texts. For example, regions with indexes 1 to 50 and 1
                // to 52 give 52.
                IEnumerable<int> allIndexes = new List<int>() { 0 };

                var regions = this.RegionTable;
                if (regions != null)
                {
                    regions.ForEach(region =>
                    {
                        var table = this.GetTextTable(region.RegionID);
                        if (table == null)
                        {
                            return;
                        }

                        var indexes = table.Indexes;
                        allIndexes = allIndexes.Concat(indexes);
                    });
                }

                return allIndexes.Max();
            }

            internal IList<RegionInfo> GetRegionInfoList()
            {
                return this.RegionTable;
            }

            internal string GetText(int regionID, int index)
            {
                return this.GetTextTable(regionID).GetText(index);
            }

            internal int GetTextTableIndex(int regionId, object value)
            {
                var table = this.GetTextTable(regionId);

                if (table == null)
                {
                    return -1;
                }

                return table.GetIndex(value);
            }

            internal void Initialize()
            {
                // Clearing TextTables makes the next GetTextTable call reload each region from its
                // file.
                this.GetRegionTable();
                this.TextTables.Clear();
                this._minRegionID = this.GetMinRegionID();
            }

            internal void Save(int regionID)
            {
                // Writes LanguageRegion.lua with every region, then LanguageID{regionID}.lua for
                // the imported region.
                this.SaveLanguageRegion();
                this.SaveLanguageId(regionID);
            }

            internal void SaveLanguageId(int regionId)
            {
                var script = this.GetLanguageIdScript(regionId);
                var path = Path.Combine(this._applicationEnvService.CurrentProjectPath,
                    string.Format(CultureInfo.InvariantCulture, "LanguageID{0}.lua", regionId));
                this.SaveFile(path, script);
            }

            /// <summary>
            /// 指定したRegionIDと多語テキストテーブルを更新します。
            /// </summary>
            /// <param name="index">index値。</param>
            /// <param name="value">値。</param>
            /// <param name="regionIds">リージョンID。</param>
            internal void SetTextTableValue(int index, object value, params int[] regionIds)
            {
                if (regionIds == null)
                {
                    return;
                }

                // Calls the per-region overload for each ID, so one index and value are stored in
                // every listed region's table.
                regionIds.ForEach(id => this.SetTextTableValue(id, index, value));
            }

            internal void SetTextTableValue(int regionId, int index, object value)
            {
                var table = this.GetTextTable(regionId);

                if (table == null)
                {
                    return;
                }

                table.SetValue(index, value);
            }

            internal int ValidateRegionID(int regionID)
            {
                int result = 1;

                // Returns the ID when it exists in the region list, otherwise the minimum region
                // ID computed by the last Initialize.
                if (this.RegionTable.Count(x => x.RegionID == regionID) > 0)
                {
                    result = regionID;
                }
                else
                {
                    result = this._minRegionID;
                }

                return result;
            }

            private string GetLanguageIdScript(int regionId)
            {
                TextTable table = this.GetTextTable(regionId);

                if (table != null)
                {
                    return table.GetScriptString();
                }

                return string.Empty;
            }

            private string GetLanguageRegionScript()
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("Regions =");
                sb.AppendLine("{");
                // Each region contributes one line from RegionInfo.GetScriptString inside a
                // Regions table that the script returns.
                this.RegionTable.ForEach(x => sb.AppendLine(x.GetScriptString()));
                sb.AppendLine("}");
                sb.AppendLine(string.Empty);
                sb.AppendLine("return Regions");

                return sb.ToString();
            }

            private int GetMinRegionID()
            {
                // Starting at 1 means the result is at most 1. For example, regions 3 and 4 give
                // 1, while regions 0 and 2 give 0.
                int minID = 1;

                foreach (RegionInfo r in this.RegionTable)
                {
                    if (r.RegionID < minID)
                    {
                        minID = r.RegionID;
                    }
                }

                return minID;
            }

            private void GetRegionTable()
            {
                // The existing list instance is cleared and reused rather than replaced.
                if (this._regionTable != null)
                {
                    if (this._regionTable.Count > 0)
                    {
                        this._regionTable.Clear();
                    }
                }
                else
                {
                    this._regionTable = new List<RegionInfo>();
                }

                var dirPath = this._applicationEnvService.CurrentProjectPath;

                if (dirPath == null)
                {
                    return;
                }

                // Matches the first file named LanguageRegion, ignoring case and with any
                // extension.
                string regionTableFileName = Directory.EnumerateFiles(dirPath).FirstOrDefault(x => string.Equals(Path.GetFileNameWithoutExtension(x), "LanguageRegion", StringComparison.OrdinalIgnoreCase));

                if (regionTableFileName == null)
                {
                    return;
                }

                var dic = this._scriptAccessService.Get(regionTableFileName, false).Mapping();

                foreach (var kv in dic)
                {
                    // Each mapping key must be an integer string, or int.Parse throws
                    // FormatException. Each value is read as that region's settings dictionary.
                    this._regionTable.Add(new RegionInfo(int.Parse(kv.Key, CultureInfo.InvariantCulture), kv.Value as IDictionary<string, object>));
                }
            }

            private TextTable GetTextTable(int regionID)
            {
                // Loads on first use. If loading could not run because there is no project path, a
                // fresh empty table is returned without being cached.
                if (!this.TextTables.Keys.Contains(regionID))
                {
                    this.LoadTextTable(regionID);
                }

                if (!this.TextTables.Keys.Contains(regionID))
                {
                    return new TextTable(regionID);
                }

                return this.TextTables[regionID];
            }

            private void LoadTextTable(int regionID)
            {
                if (!this.TextTables.Keys.Contains(regionID))
                {
                    var dirPath = this._applicationEnvService.CurrentProjectPath;

                    if (dirPath == null)
                    {
                        return;
                    }

                    var textTableFileName = string.Format(CultureInfo.InvariantCulture, "LanguageID{0}.lua", regionID);
                    var filePath = Directory.EnumerateFiles(dirPath).FirstOrDefault(x => string.Equals(Path.GetFileName(x), textTableFileName, StringComparison.OrdinalIgnoreCase));

                    // A missing file caches an empty table, so later SetTextTableValue calls and
                    // saves work on it and write the file.
                    if (filePath == null)
                    {
                        this.TextTables.Add(regionID, new TextTable(regionID));

                        return;
                    }

                    // Numeric script keys become int and all others stay string, matching
                    // TextTable's split between text indexes and other entries.
                    var dic = this._scriptAccessService.Get(filePath, false).Mapping().ToDictionary(x =>
                    {
                        int k;

                        return int.TryParse(x.Key, out k) ? k : (object)x.Key;
                    }, x => x.Value);

                    TextTable table = new TextTable(regionID, dic);

                    this.TextTables.Add(regionID, table);
                }
            }

            private void SaveFile(string destPath, string script)
            {
                // The file is overwritten. Without an explicit encoding, StreamWriter writes UTF-8
                // with no byte order mark, unlike Export, which passes Encoding.UTF8.
                using (var writer = new StreamWriter(destPath, false))
                {
                    var fcl = File.GetAccessControl(destPath);
                    File.SetAccessControl(destPath, fcl);
                    writer.Write(script);
                }
            }

            private void SaveLanguageRegion()
            {
                var script = this.GetLanguageRegionScript();
                // Always saves as LanguageRegion.lua, although GetRegionTable accepts that base
                // name with any extension.
                var path = Path.Combine(this._applicationEnvService.CurrentProjectPath, "LanguageRegion.lua");
                this.SaveFile(path, script);
            }
        }
    }
}
