/*
 * Manages a project's language tables: an ordered list of regions, each with an ID, a name and a
 * font, and a list of texts that hold one TextDefine per region. Both lists come from an
 * ILanguageTableDataAccessor and are watched, so any add or remove publishes a data-changed event.
 * Most edits set IsModified, and OnSavingProject only saves when that flag is set. Export writes a
 * delimited file with header rows for region names, font types and IDs, then one row per text.
 * Import reads that layout back, drops invalid columns and rows, hands the rest to the accessor
 * and reloads both lists. Generate writes Lua files for each region, and the paste methods clone
 * copied regions or texts under free IDs.
 */
namespace Bellero.DomainLayer.Services.Language
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Globalization;
    using System.IO;
    using System.Linq.Expressions;
    using System.Text;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Language;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Language;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Models.Language;
    using Bellero.Infrastructure.Constants;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.Logging.Services;
    using Bellero.Utilities;
    using Microsoft.VisualBasic.FileIO;
    using Bellero.ScriptServices.ScriptHost;
    using Bellero.ScriptServices.ScriptHost.Helper;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using Bellero.DomainLayer.Helpers;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Also implements INamingService, so it can pass itself to NamingServiceHelper when picking
    /// the next free region name.
    /// </summary>
    internal class LanguageService : CoreServiceBase, ILanguageService, INamingService
    {
        /// <summary>
        /// Used when export or import gets no delimiter, and when import cannot detect one from the
        /// file.
        /// </summary>
        private const string _defaultDelimiter = "\t";

        /// <summary>
        /// Base name handed to NamingServiceHelper when a new region is created without a name.
        /// </summary>
        private const string LANGUAGE_TABLE_NAME_TEMPLATE = "Table1";

        /// <summary>
        /// Upper bound of the region IDs that import accepts. Header columns with an ID above 32
        /// are skipped.
        /// </summary>
        private const int MaximumId = 32;

        /// <summary>
        /// Lowest ID that GetAvailableId hands out, and the lower bound of the region IDs that
        /// import accepts.
        /// </summary>
        private const int MinimumId = 1;

        /// <summary>
        /// A cell that contains any of these characters is wrapped in quotes on export, so the
        /// delimited file still parses back into the same cells.
        /// </summary>
        private static readonly char[] CSVTokens = new[] { '"', ',', '\n', '\r' };

        private IApplicationEnvService _applicationEnvService;

        /// <summary>
        /// Must be an ObservableCollection, because the code casts it to one in order to hook
        /// CollectionChanged.
        /// </summary>
        private IList<ILanguageRegion> _languageRegions;

        /// <summary>
        /// Must be an ObservableCollection&lt;LanguageText&gt; for the same cast. Each text should
        /// carry one TextDefine per region in _languageRegions.
        /// </summary>
        private IList<LanguageText> _languageTexts;

        private ILanguageTableDataAccessor _service;

        /// <summary>
        /// Maps font name to font ID, taken from the accessor's fonts at construction. It is null
        /// when no accessor was given. Font lookups and the import check of font types both read
        /// it.
        /// </summary>
        private Dictionary<string, int> LanguageIdDict;

        /// <summary>
        /// Limit returned by GetMaximumLanguageRegionCount. It stays 0 until SetMaxLanguages is
        /// called.
        /// </summary>
        private int maxLanguages = 0;

        /// <summary>
        /// Limit returned by GetMaximumLanguageTextCount. It stays 0 until SetMaxLanguageTexts is
        /// called.
        /// </summary>
        private int maxTexts = 0;

        /// <summary>
        /// Resolves the accessor and environment service from DomainServiceLocator.Default and
        /// delegates to the main constructor.
        /// </summary>
        internal LanguageService()
            : this(DomainServiceLocator.Default.Resolve<ILanguageTableDataAccessor>(), DomainServiceLocator.Default.Resolve<IApplicationEnvService>())
        {

        }
        /// <summary>
        /// Project path stored by OnProjectCreating. Refresh receives it after an import.
        /// </summary>
        public string _path = string.Empty;

        private LuaCompiler LuaCompiler = new LuaCompiler();

        /// <summary>
        /// The order matters here. The lists and the font map are loaded first, then handlers are
        /// attached, then the validators are registered. If service is null, both lists stay null,
        /// and any member that reads them without a null check will throw.
        /// </summary>
        internal LanguageService(ILanguageTableDataAccessor service, IApplicationEnvService applicationEnvService)
        {
            this._service = service;
            this._applicationEnvService = applicationEnvService;

            if (this._service != null)
            {
                this._languageRegions = service.GetLanguageRegions();
                this._languageTexts = service.GetLanguageTexts();
            }
            // Keys are font names. A duplicate font name makes ToDictionary throw.
            this.LanguageIdDict = this._service?.GetFonts().ToDictionary(x => x.FontName, y => y.FontID);

            // Any LanguageServiceDataChangedArgs, including the ones this class publishes from its
            // own collection handler, marks the service dirty.
            EventHandler.Subscribe<LanguageServiceDataChangedArgs>(args =>
            {
                this.IsDirty = true;
            });

            // The handler is removed before it is added, so that rebinding the same collection
            // never hooks it twice. A non-ObservableCollection list makes the cast throw
            // InvalidCastException.
            if (this._languageRegions != null)
            {
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged -= this.LanguageService_CollectionChanged;
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged += this.LanguageService_CollectionChanged;
            }

            if (this._languageTexts != null)
            {
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged -= this.LanguageService_CollectionChanged;
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged += this.LanguageService_CollectionChanged;
            }

            // Publishes the two count validators on a background task, so they may be registered
            // after the constructor has returned.
            this.UpdateValidationFunctions();
        }

        /// <summary>
        /// Resolved from the locator on every access, never cached.
        /// </summary>
        public ILanguageApplicationLimit LanguageApplicationLimit
        {
            get { return DomainServiceLocator.Default.Resolve<ILanguageApplicationLimit>(); }
        }

        internal override ServiceType ServiceType
        {
            get { return ServiceType.LanguageService; }
        }

        /// <summary>
        /// A lazy iterator. Each yielded array is one parsed record, split on any of the given
        /// separators. Quoted fields are handled by TextFieldParser. The parser is disposed once
        /// enumeration finishes or the enumerator is disposed.
        /// </summary>
        public static IEnumerable<string[]> ReadCSV(TextReader reader, params string[] separators)
        {
            using (TextFieldParser parser = new TextFieldParser(reader))
            {
                parser.SetDelimiters(separators);
                // Keeps leading and trailing spaces in the cells, so imported text keeps its exact
                // spacing.
                parser.TrimWhiteSpace = false;
                while (!parser.EndOfData)
                {
                    yield return parser.ReadFields();
                }
            }
        }

        /// <summary>
        /// Adds a text with the next free ID and an "[Empty]" entry for every current region. It
        /// publishes no event and sets no flag. Returns the ID as an invariant string, or "0" when
        /// no ID was added.
        /// </summary>
        public string AddDefualtLanguageText(int languageID_ID, bool islanguageExist)
        {
            // With maxCount set to int.MaxValue, the usual result is the lowest free ID from 1 up,
            // or one past the highest ID when IDs 1..n are all used.
            int availableId = this.GetAvailableId(this._languageTexts.Select(r => r.Id), int.MaxValue);

            if (availableId > 0)
            {
                LanguageText lt = new LanguageText();
                lt.Id = availableId;

                foreach (ILanguageRegion textDefine in this._languageRegions)
                {
                    lt.TextDefines.Add(new TextDefine { RegionId = textDefine.ID, TextId = lt.Id, Text = "[Empty]" });
                }

                this._languageTexts.Add(lt);
            }

            return availableId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates a region with the next free ID. An empty or null name is replaced by the
        /// suggested name derived from "Table1" under the LanguageTables limit. Returns null when
        /// no positive ID was found.
        /// </summary>
        public ILanguageRegion AddLanguageRegion(string regionName, string fontName)
        {
            LanguageRegion region = null;

            var id = this.GetAvailableId(this._languageRegions.Select(r => r.ID), int.MaxValue);

            string suggestedName = NamingServiceHelper.GetNextAvailableName(this, LANGUAGE_TABLE_NAME_TEMPLATE, this.ApplicationLimits.LanguageTables, CopyModelType.LanguageRegion);

            // FontType is 0 when fontName is null or not in LanguageIdDict.
            int fontId = fontName != null ? GetFontIdByName(fontName) : 0;
           
            if (id > 0)
            {
                region = new LanguageRegion
                {
                    ID = id,
                    Name = string.IsNullOrEmpty(regionName) ? suggestedName : regionName,
                    Font = fontName,
                    FontType = fontId
                };
                // AddRegion also gives every existing text an "[Empty]" entry for the new region,
                // and makes the region the default if it is the first one.
                this.AddRegion(region);
            }

            return region;
        }

        /// <summary>
        /// Only concrete LanguageRegion instances are cloned. Any other ILanguageRegion gives null
        /// and nothing is added. The clone is added under whatever ID Clone gives it, with no new
        /// ID chosen here.
        /// </summary>
        public ILanguageRegion AddLanguageRegion(ILanguageRegion languageRegion)
        {
            ILanguageRegion newLanguageRegion = (languageRegion as LanguageRegion)?.Clone() as ILanguageRegion;

            if (newLanguageRegion != null)
            {
                this.AddRegion(newLanguageRegion);
            }

            return newLanguageRegion;
        }

        /// <summary>
        /// Returns 0 without adding anything when no region exists. Otherwise returns the ID that
        /// was used, and publishes LanguageTextAddedEvent when that ID is positive.
        /// </summary>
        public int AddLanguageText(string defaultText, int textId = 0)
        {
            if (this._languageRegions.Count == 0)
            {
                return 0;
            }

            int availableId;
            // True only when a nonzero textId was requested and no existing text already has that
            // ID.
            bool txtIdExists = textId != 0 && !this.CheckTextIdExists(textId);
            // The requested ID is used only while the text count is below
            // ApplicationLimits.LanguageItems. Otherwise the next free ID is taken.
            if (txtIdExists == true && this._languageTexts.Count < this.ApplicationLimits.LanguageItems)
            {
                availableId = textId;
            }
            else
            {
                availableId = this.GetAvailableId(this._languageTexts.Select(r => r.Id), int.MaxValue);
            }

            if (availableId > 0)
            {
                LanguageText lt = new LanguageText();
                lt.Publisher = this.EventPublisher;
                lt.Id = availableId;
                foreach (var languageRegion in this._languageRegions)
                {
                    // defaultText fills the entries only when the requested ID was honoured or no
                    // ID was requested. Example: textId 5 is already taken and 6 is picked
                    // instead, so every region gets "[Empty]". An empty defaultText also falls
                    // through to "[Empty]".
                    if (availableId == textId || textId == 0)
                    {
                        if (defaultText != string.Empty)
                        {
                            lt.TextDefines.Add(new TextDefine { RegionId = languageRegion.ID, TextId = lt.Id, Text = defaultText });
                            continue;
                        }
                    }
                    lt.TextDefines.Add(new TextDefine { RegionId = languageRegion.ID, TextId = lt.Id, Text = "[Empty]" });
                }

                this._languageTexts.Add(lt);
                this.EventPublisher.Publish(new LanguageTextAddedEvent(new List<ILanguageText> { lt }));
            }

            // Set even when no text was added.
            this.IsModified = true;

            // The property names "LanguageTextCount" and "LanuageRegionCount" must match, spelling
            // included, the names the validators were registered under in
            // UpdateValidationFunctions.
            this.ValidateProperty("LanguageTextCount", this._languageTexts.Count);
            return availableId;
        }

        public bool CheckTextIdExists(int textId)
        {
            return this._languageTexts.Any(x => x.Id == textId);
        }

        public ILanguageRegion CreateLanguageRegion()
        {
            return new LanguageRegion();
        }

        /// <summary>
        /// Only region names are checked. Every other model type reports no clash. The comparison
        /// is ordinal and case-sensitive.
        /// </summary>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            if (modelType != CopyModelType.LanguageRegion)
            {
                return false;
            }

            /*Get existing Language Regions*/
            var langRegions = this._languageRegions;

            foreach (var region in langRegions)
            {
                if (region.Name.Equals(suggestedNewName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the whole language table to filePath. Returns false only when the final write
        /// throws. A failure to pre-create the file is logged and the export still goes on.
        /// </summary>
        public bool ExportLanguageTable(string filePath, string delimiter)
        {
            bool exportResult = true;

            if (string.IsNullOrEmpty(delimiter))
            {
                delimiter = _defaultDelimiter;
            }

            // Create empty file
            try
            {
                // Deletes any existing file at filePath and leaves an empty one, creating the
                // folder if needed.
                this.CreateFile(filePath, true);
            }
            catch (Exception e)
            {
                LogService.LogError(e);
            }
            

            if (exportResult)
            {
                StringBuilder sb = new StringBuilder();

                // Example with a tab delimiter: "sep=\t", then the Project Name, Product Version
                // and Export Date/Time lines, "Export Text ID Count\t3", a blank line, the three
                // region header rows, "Text ID", and one row per text.
                sb.AppendLine("sep=" + delimiter);

                this.AddProductInfo(ref sb, delimiter);

                sb.AppendLine(string.Join(delimiter, new object[] { "Export Text ID Count", this._languageTexts.Count }));
                sb.AppendLine();

                // The returned ID order is the column order. Text rows use it so that each cell
                // lines up under its region.
                var regionIDSequence = this.AppendAvailablelanguageRegion(ref sb, delimiter);

                sb.AppendLine("Text ID");
                this.AppendAvailablelanguageText(ref sb, regionIDSequence, delimiter);

                try
                {
                    File.WriteAllText(filePath, sb.ToString());
                }
                catch (Exception)
                {
                    exportResult = false;
                }
            }

            return exportResult;
        }

        /// <summary>
        /// Does nothing when isValidationError is set. Otherwise it recreates
        /// &lt;outputPath&gt;/Languages from scratch and writes one folder per region, named
        /// "Language" plus the region ID, e.g. Language3.
        /// </summary>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            if (isValidationError)
            {
                return;
            }
            var outPutPath = Path.Combine(outputPath, "Languages");
            if (Directory.Exists(outPutPath))
            {
                // Removes the output of earlier runs, so regions that have been deleted leave no
                // folders behind.
                Directory.Delete(outPutPath, true);
            }
            if (!Directory.Exists(outPutPath))
            {
                Directory.CreateDirectory(outPutPath);
            }

            var FontCount = this.GetLanguageFonts()?.ToList();

            List<ILanguageFont> FontList = FontCount;

            foreach (var languageRegion in this.GetLanguageRegions())
            {
                var langText = Path.Combine(outPutPath, "Language" + languageRegion.ID);
                if (!Directory.Exists(langText))
                {
                    Directory.CreateDirectory(langText);
                }
                // Settings.lua is written only when the region's font name matches a font from the
                // accessor. Texts.lua is attempted for every region.
                if (languageRegion.Font != null)
                {
                    var fontId = FontList?.FirstOrDefault(x => x.FontName == languageRegion.Font);
                    if (fontId != null)
                    {
                        this.GenerateLanguageRegion(langText, fontId.FontID);
                    }
                }
                this.GenerateLanguageRegionID(langText, languageRegion.ID);
            }
        }

        /// <summary>
        /// Builds a nested binding description from "textId:..." text. Only the part before the
        /// first ':' is read.
        /// </summary>
        public IDictionary<string, object> GetBindingDictionary(string expression)
        {
            var dic = new Dictionary<string, object>();
            var srcDic = new Dictionary<string, object>();

            string[] parts = expression.Split(':');

            srcDic.Add("Type", "IdentifierName");
            srcDic.Add("ObjectType", "LanguageTable");

            int textId;
            // Example: for "12:Title", the expression is 12 when text 12 exists. Otherwise it is
            // -1, with Name set to "12". Text that is not a number gives -1 and no Name.
            if (int.TryParse(parts.First(), out textId))
            {
                if (this.CheckTextIdExists(textId))
                {
                    srcDic.Add("Expression", textId);
                }
                else
                {
                    srcDic.Add("Expression", -1);
                    srcDic.Add("Name", textId.ToString(CultureInfo.CurrentCulture));
                }
            }
            else
            {
                srcDic.Add("Expression", -1);
            }
            Dictionary<string, object> bindingDic =
                new Dictionary<string, object>
                {
                    {"Type", "Binding"},
                    {"BindingType", "LanguageTable"},
                    {"Source", srcDic}
                };

            dic.Add("Source", bindingDic);

            return dic;
        }

        public int GetDefaultRegionId()
        {
            return this._service?.DefaultLanguageRegionId ?? -1;
        }

        /// <summary>
        /// Returns an empty collection when there are no regions or selectedRegionId is not
        /// positive.
        /// </summary>
        public IEnumerable<ITextDefine> GetFilteredTexts(string filter, int selectedRegionId)
        {
            ObservableCollection<ITextDefine> regionTexts = new ObservableCollection<ITextDefine>();
            if (this._languageRegions != null && this._languageRegions.Count > 0 && selectedRegionId > 0)
            {
                // The filter is matched without regard to case, as a substring of each entry's
                // text.
                regionTexts = this.GetTextsByRegionID(selectedRegionId) as ObservableCollection<ITextDefine>;

                if (string.IsNullOrEmpty(filter))
                {
                    return regionTexts;
                }
                int filterInt;
                // A numeric filter also matches on ID. Example: filter "5" keeps entries whose
                // text contains "5" and also the entry with TextId 5.
                if (int.TryParse(filter, out filterInt))
                {
                    return regionTexts.Where(x => x.Text.ToLowerInvariant().Contains(filter.ToLowerInvariant()) || x.TextId == filterInt).ToObservableCollection();
                }
                return regionTexts.Where(x => x.Text.ToLowerInvariant().Contains(filter.ToLowerInvariant())).ToObservableCollection();
            }

            return regionTexts;
        }

        /// <summary>
        /// Imports parsed rows. Returns false when there are fewer than ten rows or the region
        /// header rows cannot be found. Returns true both after a successful import and when the
        /// limit check refuses it, in which case only a limit message is created.
        /// </summary>
        public bool GetImportedLanguageRegionDetails(List<string[]> importRows, bool isReplace, string defaultText, string delimiter)
        {
            if (importRows == null || importRows.Count < 10)
            {
                return false;
            }

            LanguageRegionDetails langRegionDetails;

            if (!this.ImportedLanguageRegionDetails(importRows, out langRegionDetails))
            {
                return false;
            }
            
                // Invalid region columns are removed from every text row too, and text rows with a
                // bad ID are dropped. The skip indexes are taken from the header arrays before
                // those arrays were filtered.
                importRows = this.GetFilteredInvalidTextRowIdAndTableText(importRows, langRegionDetails.TableImportIndexToSkip.Union(langRegionDetails.LanguageImportIndexToSkip).ToList());
            

            /*Filter Invalid Language Region IDs*/
            var importAbleRegionIDs = new System.Collections.Specialized.OrderedDictionary();

            if (langRegionDetails.ImportRegionIDs != null)
            {
                for (int index = 0; index < langRegionDetails.ImportRegionIDs.Length; index++)
                {
                    if (!string.IsNullOrEmpty(langRegionDetails.ImportRegionNames[index]))
                    {
                        importAbleRegionIDs.Add(index, langRegionDetails.ImportRegionIDs[index].Trim());
                    }
                }
            }           
            
            if (!this.LanguageApplicationLimit.CanImport(langRegionDetails.ImportRegionIDs, importRows, isReplace))
            {
                this.LanguageApplicationLimit.CreateImportLimitMessage();
                return true;
            }

            // The accessor applies the import to its own store. Refresh then reloads both lists
            // from it and rebinds the change handlers.
            this._service.ImportLanguageRegion(langRegionDetails.ImportRegionIDs, langRegionDetails.ImportRegionFontTypes, langRegionDetails.ImportRegionNames, isReplace, defaultText, ref importAbleRegionIDs, importRows);
            this.EventPublisher.Publish<UpdateProgressValueEvent>(new UpdateProgressValueEvent(100));
            // _path is the value stored by OnProjectCreating.
            this.Refresh(this._path);
            return true;
        }

        /// <summary>
        /// Builds a two-level filter, tables and then texts within them, and runs it through
        /// ExecuteFilter.
        /// </summary>
        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
        {
            var filters = new List<IFilterItem>();

            filters.Add(new LanguageTableFilterItem(this)
            {
                NextItems = new List<IFilterItem> { new LanguageTextFilterItem(this) }
            });

            return this.ExecuteFilter(tokens, searchString, count, filters);
        }

        public IEnumerable<ILanguageFont> GetLanguageFonts()
        {
            return this._service.GetFonts();
        }

        /// <summary>
        /// Returns null when no region has the default ID, including when no default is set (-1).
        /// </summary>
        public ILanguageRegion GetLanguageRegionFromDefault()
        {
            return this._languageRegions.FirstOrDefault(x => x.ID == this.GetDefaultRegionId());
        }

        public IList<ILanguageRegion> GetLanguageRegions()
        {
            return this._languageRegions;
        }

        public IList<ILanguageRegion> GetLanguageRegionsById(List<int> ids)
        {
            IList<ILanguageRegion> result = new List<ILanguageRegion>();

            foreach (var region in this._languageRegions)
            {
                if (ids.Contains(region.ID))
                {
                    result.Add(region);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when there are no texts or no text has that ID.
        /// </summary>
        public ILanguageText GetLanguageText(int id)
        {
            if (this._languageTexts.Count == 0)
            {
                return null;
            }

            return this._languageTexts.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Returns the text's entry for the default region. Returns null when the text is missing,
        /// the default region is unset, or the text has no entry for it. RemoveLanguageRegions
        /// relies on that null.
        /// </summary>
        public string GetLanguageTextFromDefault(int id)
        {
            if (this._languageTexts.Count == 0)
            {
                return null;
            }

            var lt = this._languageTexts.FirstOrDefault(x => x.Id == id);

            if (lt != null)
            {
                foreach (var td in lt.Texts)
                {
                    if (td.RegionId == this.GetDefaultRegionId())
                    {
                        return td.Text;
                    }
                }
            }

            return null;
        }

        public IEnumerable<ILanguageText> GetLanguageTexts()
        {
            return this._languageTexts;
        }

        public int GetMaximumLanguageRegionCount()
        {
            return this.maxLanguages;
        }

        public int GetMaximumLanguageTextCount()
        {
            return this.maxTexts;
        }

        public string GetSuggestedName(string suggestedName, CopyModelType copyModelType)
        {
            return string.Empty;
        }

        public IEnumerable<ITextDefine> GetTextsByRegionID(int regionID)
        {
            // Gathers this region's entries from all texts, in text order, into a new
            // ObservableCollection.
            return this._languageTexts.SelectMany(x => x.Texts).Where(x => x.RegionId == regionID).ToObservableCollection();
        }

        public IEnumerable<int> GetUsedFonts()
        {
            return this._languageRegions.Select(x => x.FontType);
        }

        /// <summary>
        /// Reads and imports a delimited file. Returns false if reading throws or the row import
        /// rejects the data. Both count validations run afterwards either way.
        /// </summary>
        public bool ImportLanguageTable(string fileName, string delimiter, bool isReplace, string defaultText)
        {
            bool importResult = true;
            List<string[]> importRows = null;
            try
            {
                // Check Normal/CSV file
                List<string> lines = File.ReadLines(fileName).Take(2).ToList();
                

                if (string.IsNullOrEmpty(delimiter))
                {
                    // Example: a first line "sep=;" gives ";". The line is trimmed before "sep="
                    // is removed, so "sep=" followed by a tab leaves an empty string, and the tab
                    // default is used.
                    if (lines[0].StartsWith("sep=", StringComparison.OrdinalIgnoreCase))
                    {
                        delimiter = lines[0].Trim().Replace("sep=", string.Empty);
                    }

                    // Files without a sep line are treated as comma-separated when the "Project
                    // Name:" line has a comma right after the label. Otherwise a tab is assumed.
                    if (string.IsNullOrEmpty(delimiter))/*Prev version checking*/
                    {
                        var line = lines.FirstOrDefault(x => x.StartsWith("Project Name:", StringComparison.OrdinalIgnoreCase));
                        if (!string.IsNullOrEmpty(line) && line.Replace("Project Name:", string.Empty).Trim().StartsWith(",", StringComparison.OrdinalIgnoreCase))
                        {
                            delimiter = ",";
                        }
                    }

                    if (string.IsNullOrEmpty(delimiter))
                    {
                        delimiter = _defaultDelimiter;
                    }
                }

                importRows = new List<string[]>();
                ////Checking Duplicate lanauge ID and Adding latest 
                List<int> languageIdList = new List<int>();
                // Rows whose first cell is an integer are keyed by that ID. A repeat overwrites
                // the earlier row in its place, so for IDs 5, 7, 5 the second 5 row takes the
                // first slot and the last one read wins.
                using (TextReader reader = new StreamReader(fileName))
                {
                    foreach (var rowDetails in LanguageService.ReadCSV(reader, delimiter))
                    {
                        int availableId;
                        if (rowDetails.Length > 0 && int.TryParse((rowDetails[0]), out availableId))
                        {
                            if (languageIdList.Contains(availableId))
                            {
                                var duplicateNo = importRows.IndexOf(importRows.FirstOrDefault(ir => ir.Length > 0 && ir[0] == availableId.ToString(CultureInfo.InvariantCulture)));
                                if (duplicateNo != -1)
                                {
                                    importRows[duplicateNo] = rowDetails;
                                }
                                continue;
                            }
                            else
                            {
                                languageIdList.Add(availableId);
                            }
                        }
                        importRows.Add(rowDetails);
                    }
                }

                // Guarantees a "sep=" row at the top, so later steps always see the delimiter row.
                if (importRows.FirstOrDefault(x => x.Length > 0 && x[0] == "sep=") == null)
                {
                    importRows.Insert(0, new string[] { "sep=", delimiter });
                }

                languageIdList.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Source);
                importResult = false;
            }

            if (importResult)
            {
                importResult = this.GetImportedLanguageRegionDetails(importRows, isReplace, defaultText, delimiter);
            }

            this.ValidateProperty("LanuageRegionCount", this._languageRegions.Count);
            this.ValidateProperty("LanguageTextCount", this._languageTexts.Count);

            return importResult;
        }

        /// <summary>
        /// Imports already parsed rows with an empty default text. The import result is ignored,
        /// and the service is marked modified either way.
        /// </summary>
        public void ImportLanguageTable(List<string[]> importRows, string delimiter, bool isReplace)
        {
            this.GetImportedLanguageRegionDetails(importRows, isReplace, string.Empty, delimiter);
            this.IsModified = true;
        }

        /// <summary>
        /// Reports whether a feedback item refers to data that no longer exists. It is invalid when
        /// a text item's region has no entries, or when a region item's ID no longer matches any
        /// region. In that case the item is passed to RemoveInvalidError and true is returned.
        /// </summary>
        public bool IsInvalidError(IFeedbackItem FeedbackItem)
        {
            List<FeedbackItem> invalidItems = new List<FeedbackItem>();

            var item = FeedbackItem as LanguageTextFeedbackItem;

            if (item != null)
            {
                var texts = this.GetTextsByRegionID(item.RegionID);
                if (texts == null || (texts != null && texts.Count() == 0))
                {
                    invalidItems.Add(item);
                    this.RemoveInvalidError(invalidItems);
                    return true;
                }
            }
            else
            {
                var languagetablefeedbackitem = FeedbackItem as LanguageFeedbackItem;
                if (languagetablefeedbackitem != null && languagetablefeedbackitem.ID > 0)
                {
                    if (this._languageRegions.FirstOrDefault(x => x.ID == languagetablefeedbackitem.ID) == null)
                    {
                        invalidItems.Add(languagetablefeedbackitem);
                        this.RemoveInvalidError(invalidItems);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Detaches the change handlers before clearing the accessor, so that clearing raises no
        /// data-changed events through this service.
        /// </summary>
        public override void OnClosingProject()
        {
            if (this._languageRegions != null)
            {
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged -= this.LanguageService_CollectionChanged;
            }

            if (this._languageTexts != null)
            {
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged -= this.LanguageService_CollectionChanged;
            }

            this._service.Clear();
            this.IsDirty = false;

            base.OnClosingProject();
        }

        public void OnFontTypeUpdated()
        {
            this.IsModified = true;
        }

        /// <summary>
        /// The accessor must be connected to the project path before the lists are read from it.
        /// The lists are then rebound, as in Refresh.
        /// </summary>
        public override void OnProjectCreating(string path)
        {
            this._path = path;
            this._service.Connect(path);

            this._languageRegions = this._service.GetLanguageRegions();

            this._languageTexts = this._service.GetLanguageTexts();

            if (this._languageRegions != null)
            {
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged -= this.LanguageService_CollectionChanged;
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged += this.LanguageService_CollectionChanged;
            }

            if (this._languageTexts != null)
            {
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged -= this.LanguageService_CollectionChanged;
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged += this.LanguageService_CollectionChanged;
            }


            base.OnProjectCreating(path);
        }

        public override void OnSavingProject()
        {
            if (this.IsModified)
            {
                this._service.Save();
            }

            base.OnSavingProject();
        }

        /// <summary>
        /// Pastes copied texts or regions according to CopyModelType, then raises the added event
        /// and revalidates. Returns the list of pasted items, or null for any other model type.
        /// </summary>
        public object Paste(LanguageTablePasteParameter parameterObject)
        {
            object returnPastedObjects = null;
            if (parameterObject.CopyModelType == CopyModelType.LanguageText)
            {
                var pastedLanguageTexts = this.PasteLanguageTexts(parameterObject.CopiedLanguageTexts);
                returnPastedObjects = pastedLanguageTexts;
                this.RaiseEventForPastedLanguageTexts(pastedLanguageTexts);
            }
            else if (parameterObject.CopyModelType == CopyModelType.LanguageRegion)
            {
                var pastedLanguageRegions = this.PasteLanguageRegions(parameterObject.CopiedLanguageRegions);
                returnPastedObjects = pastedLanguageRegions;
                this.RaiseEventForPastedLanguageRegions(pastedLanguageRegions);
            }

            return returnPastedObjects;
        }

        /// <summary>
        /// Pastes regions together with their per-text values. The first pasted region becomes the
        /// default when the project has no default yet.
        /// </summary>
        public object PasteRegion(LanguageTablePasteParameter parameterObject)
        {
            object returnPastedObjects = null;
            if (parameterObject.CopyModelType == CopyModelType.LanguageRegion)
            {
                var pastedLanguageRegions = this.PasteLanguageTextMapsRegions(parameterObject.LanguageRegionTextMaps);
                returnPastedObjects = pastedLanguageRegions;
                this.RaiseEventForPastedLanguageRegions(pastedLanguageRegions);
                if (GetDefaultRegionId() == -1 && pastedLanguageRegions.Any())
                {
                    this.SetDefaultTableId(pastedLanguageRegions[0].ID);
                }
            }

            return returnPastedObjects;
        }

        /// <summary>
        /// Replaces both lists with fresh ones from the accessor. Views holding the old lists will
        /// not see later changes.
        /// </summary>
        public void Refresh(string path)
        {
            this._languageRegions = this._service.GetLanguageRegions();

            this._languageTexts = this._service.GetLanguageTexts();

            if (this._languageRegions != null)
            {
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged -= this.LanguageService_CollectionChanged;
                ((ObservableCollection<ILanguageRegion>)this._languageRegions).CollectionChanged += this.LanguageService_CollectionChanged;
            }

            if (this._languageTexts != null)
            {
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged -= this.LanguageService_CollectionChanged;
                ((ObservableCollection<LanguageText>)this._languageTexts).CollectionChanged += this.LanguageService_CollectionChanged;
            }
        }

        /// <summary>
        /// Removes the regions, and each text's entries for them. It then reports texts that no
        /// longer have a default-region entry in a LanguageTextDeletedEvent.
        /// </summary>
        public void RemoveLanguageRegions(ICollection<int> regionIds)
        {
            foreach (int id in regionIds)
            {
                ILanguageRegion region = this._languageRegions.FirstOrDefault(r => r.ID == id);
                if (region != null)
                {
                    // Old validation errors are published before the region is removed and
                    // disposed, so listeners can clear them.
                    this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((region as IValidate)?.GetErrors()));
                    this._languageRegions.Remove(region);
                    (region as IDisposable)?.Dispose();
                }
            }

            List<long> removeIds = new List<long>();
            this._languageTexts.ForEach(lt =>
            {
                List<int> idsToDelete = regionIds.ToList();
                List<TextDefine> define = new List<TextDefine>();
                // At most one entry is removed per region ID in each text, and the scan stops once
                // every ID has been matched.
                foreach (TextDefine item in lt.TextDefines)
                {
                    if (idsToDelete.Contains(item.RegionId))
                    {
                        define.Add(item);
                        idsToDelete.Remove(item.RegionId);
                        if (idsToDelete.Count == 0)
                        {
                            break;
                        }
                    }
                }
                // Entries are collected first and removed afterwards, because removing them while
                // enumerating TextDefines would throw.
                foreach (TextDefine item in define)
                {
                    this.RemoveErrors(item);
                    lt.TextDefines.Remove(item);
                    item?.Dispose();
                }
                // When the default region was among those removed, every text ends up here.
                if (this.GetLanguageTextFromDefault(lt.Id) == null)
                {
                    removeIds.Add(lt.Id);
                }
            });
            this.IsModified = true;

            // With no region left, texts cannot hold any entries, so all of them are disposed and
            // cleared.
            if (this._languageRegions.Count == 0)
            {
                this._languageTexts.ForEach(x => x.Dispose());
                this._languageTexts.Clear();
                this.ValidateProperty("LanguageTextCount", 0);

                this.EventPublisher.Publish(new LanguageServiceDataChangedArgs());
            }
            this.ValidateProperty("LanuageRegionCount", this._languageRegions.Count);

            // Carries the first remaining region, or null when none remain.
            this.EventPublisher.Publish(new LanguageRegionRemovedEvent(this._languageRegions.FirstOrDefault()));
            if (removeIds.Count > 0)
            {
                this.EventPublisher.Publish(new LanguageTextDeletedEvent(removeIds));
            }
        }

        /// <summary>
        /// Removes the given language text ids
        /// </summary>
        /// <param name="ids">The identifiers.</param>
        public void RemoveLanguageTexts(ICollection<long> ids)
        {
            // A working copy, so that found IDs can be crossed off and the scan can stop early.
            List<long> idsToDelete = ids.ToList();
            List<LanguageText> lts = new List<LanguageText>();
            foreach (var lt in this._languageTexts)
            {
                if (idsToDelete.Contains(lt.Id))
                {
                    lts.Add(lt);
                    idsToDelete.Remove(lt.Id);
                    if (idsToDelete.Count == 0)
                    {
                        break;
                    }
                }
            }
            // Removal happens after the scan so that _languageTexts is not changed while it is
            // being enumerated. Each entry's errors are published as old before the text is
            // disposed.
            foreach (var lt in lts)
            {
                lt.TextDefines.ForEach(x =>
                {
                    this.RemoveErrors(x);
                });

                this._languageTexts.Remove(lt);
                lt?.Dispose();
            }

            this.IsModified = true;
            this.EventPublisher.Publish(new LanguageServiceDataChangedArgs());
            // The deleted event carries the IDs exactly as passed in, including any that matched
            // no text.
            this.EventPublisher.Publish(new LanguageTextDeletedEvent(ids));
            this.ValidateProperty("LanguageTextCount", this._languageTexts.Count);
        }

        /// <summary>
        /// Sets language table as the project default.
        /// </summary>
        /// <param name="id">The id of the language table to set as default.</param>
        public void SetDefaultTableId(int id)
        {
            // Nothing is stored, and nothing marked modified, when no accessor exists.
            if (this._service != null)
            {
                this._service.DefaultLanguageRegionId = id;
                this.IsModified = true;
            }

        }

        public void SetMaxLanguages(int count)
        {
            this.maxLanguages = count;

            this.ValidateProperty("LanuageRegionCount", this._languageRegions?.Count);
        }

        public void SetMaxLanguageTexts(int count)
        {
            this.maxTexts = count;

            this.ValidateProperty("LanguageTextCount", this._languageTexts?.Count);
        }

        /// <summary>
        /// Changes one region's entry for one text. It does nothing when there are no regions or
        /// that entry does not exist.
        /// </summary>
        public void UpdateLanguageText(string textName, int textId, int regionId)
        {
            if (this._languageRegions.Count > 0)
            {
                TextDefine textDefine = this._languageTexts.FirstOrDefault(x => x.Id == textId)?.TextDefines?.FirstOrDefault(t => t.RegionId == regionId);
                if (textDefine != null)
                {
                    textDefine.Text = textName;
                    this.IsModified = true;
                }
            }
        }

        public void UpdateLanguageText()
        {
            this.IsModified = true;
        }

        public override void Validate()
        {
            this.ValidateProperty("LanuageRegionCount", this._languageRegions?.Count);
            this.ValidateProperty("LanguageTextCount", this._languageTexts?.Count);
        }

        /// <summary>
        /// Finds the model behind a feedback item. A region item maps to the region with its ID. A
        /// text item maps to the entry with the item's TextID and RegionID. Anything else gives
        /// null.
        /// </summary>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            LanguageFeedbackItem languageFeedbackItem = feedbackItem as LanguageFeedbackItem;
            IValidate languageItem = null;

            if (languageFeedbackItem != null)
            {
                languageItem = this._languageRegions?.FirstOrDefault(region => region.ID == languageFeedbackItem.ID) as IValidate;
            }

            else
            {
                LanguageTextFeedbackItem languageTextFeedbackItem = feedbackItem as LanguageTextFeedbackItem;
                LanguageText languageText = this._languageTexts?.FirstOrDefault(text => languageTextFeedbackItem != null ? text.Id == languageTextFeedbackItem.TextID : false);
                if (languageText != null)
                {
                    languageItem = languageText.TextDefines?.FirstOrDefault(define => languageTextFeedbackItem != null ? define.RegionId == languageTextFeedbackItem.RegionID : false);
                }
            }

            return languageItem;
        }

        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName,
            params object[] parameter)
        {
            // Service-level feedback always uses region ID 0.
            return new LanguageFeedbackItem(error, 0, propertyName);
        }

        /// <summary>
        /// Yields the header positions whose region ID lies outside 1..32. An unparsable ID parses
        /// as 0, so "abc" is skipped, and so is "40".
        /// </summary>
        private static IEnumerable<int> GetInvalidTableIdIndex(LanguageRegionDetails languageRegionDetails)
        {
            if (languageRegionDetails.ImportRegionIDs.Any())
            {
                int index = 0;
                foreach (var regionId in languageRegionDetails.ImportRegionIDs)
                {
                    int intRegionId;
                    int.TryParse(regionId, out intRegionId);
                    if ((intRegionId < LanguageService.MinimumId) || (intRegionId > LanguageService.MaximumId))
                    {
                        yield return index;
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Example: He said "hi" becomes "He said ""hi""", wrapped in quotes. Text with none of the
        /// tokens and no delimiter is returned unchanged.
        /// </summary>
        private static string ParseCSVText(string text, string delimiter)
        {
            if (text.IndexOfAny(CSVTokens) >= 0 || (!string.IsNullOrEmpty(delimiter) && text.Contains(delimiter)))
            {
                text = string.Format(CultureInfo.InvariantCulture, "\"{0}\"", text.Replace("\"", "\"\""));
            }

            return text;
        }

        private void AddProductInfo(ref StringBuilder sb, string delimiter)
        {
            string projectname = string.Empty; 

            if (this._applicationEnvService.CurrentProjectFileName != null)
            {
                // The project name is the file name up to its last dot, e.g. "Demo.proj" gives
                // "Demo".
                var index = this._applicationEnvService.CurrentProjectFileName.LastIndexOf('.');
                projectname = this._applicationEnvService.CurrentProjectFileName.Substring(0, index);
            }
            sb.AppendLine("Project Name:" + delimiter + projectname);
            sb.AppendLine("Product Version:" + delimiter ?? "");
            sb.AppendLine("Export Date/Time" + delimiter + DateTime.Now.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Every existing text gets an "[Empty]" entry for the new region, which keeps the
        /// one-entry-per-region shape that export and Lua generation read.
        /// </summary>
        private void AddRegion(ILanguageRegion languageRegion)
        {
            this._languageRegions.Add(languageRegion);

            this._languageTexts.ForEach(lt =>
            {
                lt.TextDefines.Add(new TextDefine { RegionId = languageRegion.ID, TextId = lt.Id, Text = "[Empty]" });
            });

            // The first region added becomes the project default.
            if (this._languageRegions.Count == 1)
            {
                this.SetDefaultTableId(languageRegion.ID);
            }

            this.IsModified = true;

            this.EventPublisher.Publish(new LanguageTextAddedEvent(new List<ILanguageRegion> { languageRegion }));
            this.ValidateProperty("LanuageRegionCount", this._languageRegions.Count);
        }

        /// <summary>
        /// Writes the "Language", "Language Font Type" and "Language ID" rows, each a label
        /// followed by one cell per region. Example with two regions: "Language\tEnglish\tGerman".
        /// Returns the IDs as invariant strings in column order.
        /// </summary>
        private List<string> AppendAvailablelanguageRegion(ref StringBuilder sb, string delimiter)
        {
            var languageRegions = this._languageRegions;

            var regionIDSequence = new List<string>();
            StringBuilder stringLanguage = new StringBuilder(string.Join(delimiter, new[] { "Language" }));
            StringBuilder stringLanguageFontType = new StringBuilder(string.Join(delimiter, new[] { "Language Font Type" }));
            StringBuilder stringLanguageID = new StringBuilder(string.Join(delimiter, new[] { "Language ID" }));
            foreach (var region in languageRegions)
            {
                stringLanguage.Append(delimiter).Append(region.Name);
                stringLanguageFontType.Append(delimiter).Append(region.FontType);
                var regionId = region.ID;
                regionIDSequence.Add(regionId.ToString(CultureInfo.InvariantCulture));
                stringLanguageID.Append(delimiter).Append(regionId);
            }

            sb.AppendLine(stringLanguage.ToString());
            sb.AppendLine(stringLanguageFontType.ToString());
            sb.AppendLine(stringLanguageID.ToString());

            return regionIDSequence;
        }

        /// <summary>
        /// Each text row holds the id followed by one cell per region, in regionIDSequence order. A
        /// region with no entry gets an empty cell.
        /// </summary>
        private void AppendAvailablelanguageText(ref StringBuilder sb, List<string> regionIDSequence, string delimiter)
        {
            // Region IDs are parsed back from the strings in the sequence. Each cell is quoted by
            // ParseCSVText when needed, and a missing entry is written as an empty cell.
            var languageTables = this._languageTexts;

            foreach (var t in languageTables)
            {
                StringBuilder stringLanguageText = new StringBuilder(t.Id.ToString(CultureInfo.InvariantCulture));

                foreach (var regionID in regionIDSequence)
                {
                    var texts = t.Texts.Where(x => x.RegionId == Convert.ToInt32(regionID, CultureInfo.InvariantCulture)).Select(a => a.Text).FirstOrDefault();
                    stringLanguageText.Append(delimiter).Append(ParseCSVText(texts ?? string.Empty, delimiter));
                }

                sb.AppendLine(stringLanguageText.ToString());
            }
        }

        /// <summary>
        /// Returns false when deleting the old file fails or an IOException occurs. Otherwise it
        /// leaves an empty file at the path.
        /// </summary>
        private bool CreateFile(string fullFilePath, bool IsReplaceAndAddRequired = false)
        {
            try
            {
                if (File.Exists(fullFilePath) & IsReplaceAndAddRequired)
                {
                    try
                    {
                        File.Delete(fullFilePath);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }

                string directoryPath = Path.GetDirectoryName(fullFilePath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // The handle is closed at once, so the later File.WriteAllText can open the file.
                File.Create(fullFilePath).Close();

                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The indexes refer to the header arrays before filtering, so this must run before those
        /// arrays are rewritten.
        /// </summary>
        private void DisplayInvalidLanguageIdImport(LanguageRegionDetails languageRegionDetails)
        {
            foreach (int index in languageRegionDetails.LanguageImportIndexToSkip)
            {
                this.CreateFeedbackInformation("INFO_INVALID_LANGUAGE_ID_LANGUAGE_IMPORT_FAILED", languageRegionDetails.ImportRegionNames[index], languageRegionDetails.ImportRegionFontTypes[index]);
            }
        }

        private void DisplayInvalidTableIdImport(LanguageRegionDetails languageRegionDetails)
        {
            foreach (int index in languageRegionDetails.TableImportIndexToSkip)
            {
                this.CreateFeedbackInformation("INFO_INVALID_TABLE_LANGUAGE_IMPORT_FAILED", languageRegionDetails.ImportRegionNames[index], languageRegionDetails.ImportRegionIDs[index]);
            }
        }

        /// <summary>
        /// Writes Settings.lua for the region folder, and only when the generator returns text.
        /// </summary>
        private void GenerateLanguageRegion(string outputPath, int fontType)
        {
            var languageRegionTable = GenerateLanguageRegionLua(fontType);

            if (!string.IsNullOrEmpty(languageRegionTable))
            {
                this.LuaCompiler.WriteFile(Path.Combine(outputPath, "Settings.lua"), languageRegionTable);
            }
        }

        /// <summary>
        /// Writes Texts.lua for the region folder, and only when the generator returns text.
        /// </summary>
        private void GenerateLanguageRegionID(string outputPath, int id)
        {
            var languageRegionTextTableItems = GenerateLanguageTextLua(id);

            if (!string.IsNullOrEmpty(languageRegionTextTableItems))
            {
                this.LuaCompiler.WriteFile(Path.Combine(outputPath, "Texts.lua"), languageRegionTextTableItems);
            }
        }

        private string GenerateLanguageRegionLua(int fontType)
        {
            return LanguageServiceLuaGenerator.GenerateLanguageRegionLua(fontType);
        }

        /// <summary>
        /// Generate lua for a LanguageText object
        /// </summary>
        /// <param name="regionId">Region Id of the Language Text</param>
        /// <returns></returns>
        private string GenerateLanguageTextLua(int regionId)
        {
            string result = string.Empty;

            // An unknown region ID gives an empty string, and no file is written.
            if (this._languageRegions.Any(lr => lr.ID == regionId))
            {
                // Keyed by text ID, so two texts with the same ID make ToDictionary throw.
                result = LanguageServiceLuaGenerator.GenerateLanguageTextLua(this._languageTexts.ToDictionary(lt => lt.Id, lt => lt[regionId]));
            }

            return result;
        }

        /// <summary>
        /// Returns currentId when it is given and not in use. Otherwise the lowest missing ID from
        /// 1 is returned, or 1 for an empty list.
        /// </summary>
        private int GetAvailableId(IEnumerable<int> ids, int maxCount, int currentId = -1)
        {
            int result = LanguageService.MinimumId;

            var usedIds = ids?.ToList();
            if (usedIds != null)
            {
                if (usedIds.Count >= maxCount)
                {
                    result = 0;
                }

                if (currentId != -1 && !usedIds.Contains(currentId))
                {
                    return currentId;
                }

                if (!usedIds.Any())
                {
                    result = LanguageService.MinimumId;
                }
                else if (usedIds.Count == usedIds.Max())
                {
                    return usedIds.Max() + 1;
                }
                else
                {
                    // Scans candidates 1, 2, ... for as many steps as there are IDs. Example:
                    // {1,3,4} gives 2, since 1 is used and 2 is not.
                    var availableId = LanguageService.MinimumId;
                    foreach (var id in usedIds)
                    {
                        if (!usedIds.Any(x => x == availableId))
                        {
                            result = availableId;
                            break;
                        }

                        availableId++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Filter out rows in language table with invalid row id or language text
        /// </summary>
        /// <param name="importRows">Imported table list</param>
        /// <param name="importIndexToSkip">Index of the language region with invalid language font types</param>
        /// <returns></returns>
        private List<string[]> GetFilteredInvalidTextRowIdAndTableText(IEnumerable<string[]> importRows, IList<int> importIndexToSkip)
        {
            // Header rows before the "Text ID" row are kept as they are. After it, only rows with
            // a positive integer ID are kept, with their invalid region cells removed. Every
            // dropped row produces an info message.
            List<string[]> resultingRows = new List<string[]>();

            int rowCount = 1;
            int idx = 0;
            foreach (var row in importRows)
            {
                if (row[0].StartsWith("Text ID", StringComparison.OrdinalIgnoreCase))
                {
                    // idx remembers the 1-based position of the "Text ID" row. Rows after it that
                    // are not numeric are treated as bad text rows.
                    idx = rowCount;
                    resultingRows.Add(row);
                }
                else
                {
                    int textId;
                    if (row.Length > 0 && int.TryParse(row[0], out textId))
                    {
                        if (textId < 1)
                        {
                            this.CreateFeedbackInformation("INFO_INVALID_ROW_LANGUAGE_IMPORT_FAILED", textId);
                        }
                        else
                        {
                            // The skip list is zero-based over regions, but cell 0 holds the text
                            // ID. The offset mode therefore shifts each index by one: skipping
                            // region 1 removes cell 2.
                            resultingRows.Add(this.SkipSpecifiedIndex(row, importIndexToSkip, false).ToArray<string>());
                        }
                    }
                    else if (idx != 0 && rowCount > idx)
                    {
                        this.CreateFeedbackInformation("INFO_INVALID_ROW_LANGUAGE_IMPORT_FAILED", row[0]);
                    }
                    else
                    {
                        resultingRows.Add(row);
                    }
                }

                rowCount++;
            }

            return resultingRows;
        }

        private int GetFontIdByName(string fontName)
        {
            int fontId = 0;
            // Unknown names yield 0, because TryGetValue leaves the default value.
            LanguageIdDict.TryGetValue(fontName, out fontId);

            return fontId;
        }

        /// <summary>
        /// Yields the header positions whose font type is not an integer or is not among the known
        /// font IDs in LanguageIdDict.
        /// </summary>
        private IEnumerable<int> GetInvalidLanguageIdIndex(LanguageRegionDetails languageRegionDetails)
        {
            int index = 0;

            foreach (var regionFontType in languageRegionDetails.ImportRegionFontTypes)
            {
                int intId;
                if (!int.TryParse(regionFontType, out intId) || LanguageIdDict.Values.All(id => id != intId))
                {
                    yield return index;
                }

                index++;
            }
        }

        /// <summary>
        /// Finds the three region header rows and records which columns are invalid, then strips
        /// those columns from all three arrays. Returns false when any of the three rows is
        /// missing.
        /// </summary>
        private bool ImportedLanguageRegionDetails(IEnumerable<string[]> importRows, out LanguageRegionDetails languageRegionDetails)
        {
            languageRegionDetails = new LanguageRegionDetails() { TableImportIndexToSkip = new List<int>(), LanguageImportIndexToSkip = new List<int>() };

            foreach (var row in importRows)
            {
                // "Language" is also a prefix of the other two labels. So this branch takes the
                // first row starting with it, and the file must list the names row first. The null
                // checks stop later rows overwriting a found array.
                if (languageRegionDetails.ImportRegionNames == null && row[0].StartsWith("Language", StringComparison.OrdinalIgnoreCase))
                {
                    languageRegionDetails.ImportRegionNames = row.Skip(1).ToArray();
                }
                else if (languageRegionDetails.ImportRegionFontTypes == null && row[0].StartsWith("Language Font Type", StringComparison.OrdinalIgnoreCase))
                {
                    languageRegionDetails.ImportRegionFontTypes = row.Skip(1).ToArray();
                    // The invalid indexes are computed as soon as each array is read, while
                    // positions still match the file's columns.
                    languageRegionDetails.LanguageImportIndexToSkip.AddRange(this.GetInvalidLanguageIdIndex(languageRegionDetails));
                }
                else if (languageRegionDetails.ImportRegionIDs == null && row[0].StartsWith("Language ID", StringComparison.OrdinalIgnoreCase))
                {
                    languageRegionDetails.ImportRegionIDs = row.Skip(1).ToArray();
                    languageRegionDetails.TableImportIndexToSkip.AddRange(GetInvalidTableIdIndex(languageRegionDetails));
                }

                if (languageRegionDetails.ImportRegionNames != null && languageRegionDetails.ImportRegionFontTypes != null && languageRegionDetails.ImportRegionIDs != null)
                {
                    break;
                }
            }

            if (languageRegionDetails.ImportRegionNames == null || languageRegionDetails.ImportRegionFontTypes == null || languageRegionDetails.ImportRegionIDs == null)
            {
                /*Language Invalid file for import*/
                return false;
            }

            if (languageRegionDetails.TableImportIndexToSkip.Any() || languageRegionDetails.LanguageImportIndexToSkip.Any())
            {
                // Union removes duplicates, so a column that is invalid for both reasons is
                // skipped once.
                var fieldsToSkip = languageRegionDetails.TableImportIndexToSkip.Union(languageRegionDetails.LanguageImportIndexToSkip).ToList();

                this.DisplayInvalidTableIdImport(languageRegionDetails);

                this.DisplayInvalidLanguageIdImport(languageRegionDetails);

                languageRegionDetails.ImportRegionNames = this.SkipSpecifiedIndex(languageRegionDetails.ImportRegionNames, fieldsToSkip).ToArray();
                languageRegionDetails.ImportRegionFontTypes = this.SkipSpecifiedIndex(languageRegionDetails.ImportRegionFontTypes, fieldsToSkip).ToArray();
                languageRegionDetails.ImportRegionIDs = this.SkipSpecifiedIndex(languageRegionDetails.ImportRegionIDs, fieldsToSkip).ToArray();
            }
            return true;
        }

        /// <summary>
        /// Fires on any add or remove in either list, and publishes the same event type the
        /// constructor subscribes to for marking the service dirty.
        /// </summary>
        private void LanguageService_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.EventPublisher.Publish(new LanguageServiceDataChangedArgs());
        }

        /// <summary>
        /// For each copied region, publishes progress, clones the region, and picks its ID and
        /// name. It then gives every existing text an entry copied from the source region's entry.
        /// </summary>
        private void PasteLanguageRegion(List<ILanguageRegion> copiedLanguageList, ref List<ILanguageRegion> pastedLanguageRegions)
        {
            int copiedLanguageRegionCount = copiedLanguageList.Count;
            int copiedLanguageRegionCountPasted = 1;
            foreach (var pastedItem in copiedLanguageList)
            {
                // The percentage counts the current item. With four items it reports 25, 50, 75
                // and 100, each before that item is pasted.
                double progress = (copiedLanguageRegionCountPasted / (double)copiedLanguageRegionCount) * 100;
                copiedLanguageRegionCountPasted++;
                this.EventPublisher.Publish(new CopyPasteProgressUpdated((int)progress));
                var selectedItem = pastedItem as LanguageRegion;
                var newLanguageItem = selectedItem?.Clone() as LanguageRegion;
                if (newLanguageItem != null)
                {

                    // The copied ID is kept when it is free here. Otherwise the next free ID is
                    // used.
                    newLanguageItem.ID = this.GetAvailableId(this._languageRegions.Select(r => r.ID), int.MaxValue, pastedItem.ID);
                    newLanguageItem.Name = NamingServiceHelper.GetNextAvailableName(this, selectedItem.Name, int.MaxValue, CopyModelType.LanguageRegion);
                    if (newLanguageItem.ID <= 0)
                    {
                        // A region that gets no positive ID is skipped, and is not added to the
                        // pasted list.
                        continue;
                    }

                    this._languageRegions.Add(newLanguageItem);
                    foreach (var item in this._languageTexts)
                    {
                        TextDefine newDefine = new TextDefine { RegionId = newLanguageItem.ID, Publisher = this.EventPublisher, TextId = item.Id };
                        // When a text has no entry for the source region, the new entry's text is
                        // null.
                        newDefine.Text = item.Texts.Where(x => x.RegionId == pastedItem.ID).Select(a => a.Text).FirstOrDefault();
                        item.TextDefines.Add(newDefine);
                    }
                }
                pastedLanguageRegions.Add(newLanguageItem);
            }
            this.IsModified = true;
        }

        private List<ILanguageRegion> PasteLanguageRegions(IEnumerable<ILanguageRegion> copiedLanguageRegions)
        {
            var pastedLanguageRegions = new List<ILanguageRegion>();

            List<ILanguageRegion> copiedLanguageList = copiedLanguageRegions.ToList();
            this.PasteLanguageRegion(copiedLanguageList, ref pastedLanguageRegions);
            return pastedLanguageRegions;
        }

        /// <summary>
        /// Without any region, nothing is pasted, and a localized not-pasted message is published
        /// instead.
        /// </summary>
        private void PasteLanguageText(List<ILanguageText> copiedLanguageList, ref List<ILanguageText> pastedLanguageTexts)
        {
            if (this.GetLanguageRegions().Count == 0)
            {
                this.EventPublisher.Publish(new CopyPasteProgressUpdated(100));
                this.EventPublisher.Publish(new LanguageTextNotPasted(LocExtension.GetLocalizedValue<string>(Localization.LanguageLocalizationAssembly + "TXT_LANGUAGE_PASTE_FOR_NO_LANGUAGETABLE")));
                return;

            }
            int copiedLanguageTextCountPasted = 1;
            int copiedLanguageTextCount = copiedLanguageList.Count;
            Dictionary<int, int> notFoundRegions = new Dictionary<int, int>();
            foreach (var item in copiedLanguageList)
            {
                LanguageText source = item as LanguageText;
                // Each text keeps its original ID when that ID is free here. The clone is built
                // for the current regions under the chosen ID.
                int availableId = this.GetAvailableId(this._languageTexts.Select(r => r.Id), int.MaxValue, item.Id);
                LanguageText newItem = source?.Clone(this._languageRegions, availableId);
                if (this.ValidateLanguageTextPaste(source, newItem, notFoundRegions))
                {
                    /*Progress Bar update Event*/
                    double progress = (copiedLanguageTextCountPasted / (double)copiedLanguageTextCount) * 100;
                    copiedLanguageTextCountPasted++;
                    this.EventPublisher.Publish(new CopyPasteProgressUpdated((int)progress));
                    this._languageTexts.Add(newItem);
                    pastedLanguageTexts.Add(newItem);
                }
            }
            this.EventPublisher.Publish(new CopyPasteProgressUpdated(100));
            // The texts are still pasted. The message only reports that some copied entries
            // referred to regions that do not exist here.
            if (notFoundRegions.Any())
            {
                this.EventPublisher.Publish(new LanguageTextNotPasted(LocExtension.GetLocalizedValue<string>(Localization.LanguageLocalizationAssembly + "TXT_LANGUAGE_PASTE_FOR_NO_LANGUAGEREGION")));
                return;
            }
        }

        /// <summary>
        /// Each dictionary value maps a text ID to the text that the new region should hold for it.
        /// </summary>
        private void PasteLanguageTextMapRegion(Dictionary<ILanguageRegion, Dictionary<int, string>> copiedLanguageList, ref List<ILanguageRegion> pastedLanguageRegions)
        {
            int totalLanguageToPaste = copiedLanguageList.Count;
            int progressCounter = 1;
            foreach (var item in copiedLanguageList)
            {
                /*Progress Bar update Event*/
                double progress = (progressCounter / (double)totalLanguageToPaste) * 100;
                progressCounter++;
                this.EventPublisher.Publish(new CopyPasteProgressUpdated((int)progress));
                LanguageRegion source = item.Key as LanguageRegion;
                LanguageRegion newItem = source?.Clone() as LanguageRegion;
                if (newItem != null)
                {
                    newItem.ID = this.GetAvailableId(this._languageRegions.Select(r => r.ID), int.MaxValue, source.ID);
                    newItem.Name = NamingServiceHelper.GetNextAvailableName(this, source.Name, int.MaxValue, CopyModelType.LanguageRegion);
                    if (newItem.ID <= 0)
                    {
                        continue;
                    }

                    this._languageRegions.Add(newItem);
                    // Only texts that already exist here receive values. Text IDs in the map with
                    // no matching text are ignored.
                    this.UpdateRegionText(newItem, item.Value);
                }
                pastedLanguageRegions.Add(newItem);
            }
        }

        private List<ILanguageRegion> PasteLanguageTextMapsRegions(Dictionary<ILanguageRegion, Dictionary<int, string>> copiedLanguageRegions)
        {
            var pastedLanguageRegions = new List<ILanguageRegion>();
            this.PasteLanguageTextMapRegion(copiedLanguageRegions, ref pastedLanguageRegions);
            return pastedLanguageRegions;
        }

        private List<ILanguageText> PasteLanguageTexts(IEnumerable<ILanguageText> copiedLanguageTexts)
        {
            var pastedLanguageTexts = new List<ILanguageText>();

            List<ILanguageText> copiedLanguageList = copiedLanguageTexts.ToList();
            this.PasteLanguageText(copiedLanguageList, ref pastedLanguageTexts);
            return pastedLanguageTexts;
        }

        private void RaiseEventForPastedLanguageRegions(List<ILanguageRegion> pastedLanguageRegions)
        {
            // Nothing is published or revalidated for an empty paste.
            if (pastedLanguageRegions.Count > 0)
            {
                this.EventPublisher.Publish(new LanguageTextAddedEvent(pastedLanguageRegions));
                this.ValidateProperty("LanuageRegionCount", this._languageRegions.Count);
            }
        }

        private void RaiseEventForPastedLanguageTexts(List<ILanguageText> pastedLanguageTexts)
        {
            if (pastedLanguageTexts.Count > 0)
            {
                this.EventPublisher.Publish(new LanguageTextAddedEvent(pastedLanguageTexts));
                this.ValidateProperty("LanguageTextCount", this._languageTexts.Count);
            }
        }

        private void RemoveErrors(TextDefine textdefine)
        {
            this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(textdefine.GetErrors()));
        }

        /// <summary>
        /// Skips specified items in language table supplied list of items to sip with choice of using zero-base or one-base index
        /// </summary>
        /// <typeparam name="T">Class type of the passed items</typeparam>
        /// <param name="items">items to filter</param>
        /// <param name="itemsIndexToSkip">list of item index to skip</param>
        /// <param name="isIndexZeroBased">true if the index is zero based</param>
        /// <returns>filtered info based on parameters provided</returns>
        private IEnumerable<T> SkipSpecifiedIndex<T>(IEnumerable<T> items, IList<int> itemsIndexToSkip, bool isIndexZeroBased = true)
        {
            // This is an iterator, so these argument checks run only when enumeration starts, not
            // when the method is called.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (itemsIndexToSkip == null)
            {
                throw new ArgumentNullException("itemsIndexToSkip");
            }

            int index = 0;

            foreach (var item in items)
            {
                // Example with isIndexZeroBased false and skip list {0}: position 1 is dropped,
                // and position 0, the text ID cell, is kept.
                if (itemsIndexToSkip.All(i => ((i + (isIndexZeroBased == true ? 0 : 1)) != index)))
                {
                    yield return item;
                }
                index++;
            }
        }

        /// <summary>
        /// For each (text ID, value) pair, it sets the pasted region's entry on the matching text,
        /// or adds one when that text has none.
        /// </summary>
        private void UpdateRegionText(LanguageRegion pastedRegion, Dictionary<int, string> languageValues)
        {
            foreach (var languageValue in languageValues)
            {
                foreach (ILanguageText languageText in this.GetLanguageTexts())
                {
                    if (languageText.Id == languageValue.Key)
                    {
                        ITextDefine textDefine = languageText.Texts.FirstOrDefault(x => x.RegionId == pastedRegion.ID);
                        if (textDefine != null)
                        {
                            textDefine.Text = languageValue.Value;
                        }
                        else
                        {
                            (languageText as LanguageText)?.TextDefines.Add(new TextDefine { RegionId = pastedRegion.ID, Text = languageValue.Value });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the region-count and text-count validators under "LanuageRegionCount" and
        /// "LanguageTextCount", with this service in the context table under "Service".
        /// </summary>
        private void UpdateValidationFunctions()
        {
            Task.Run(() =>
            {
                Dictionary<string, object> table = new Dictionary<string, object>();
                table.Add("Service", this);

                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> function =
                    LanguageServiceValidator.GetValidationFunction("LanuageRegionCount");

                if (function != null)
                {
                    this.EventPublisher.Publish(new ServiceValidationAddedEvent(this, "LanuageRegionCount", function,
                        new ReadOnlyDictionary<string, object>(table)));
                }

                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> textFunction =
                    LanguageServiceValidator.GetValidationFunction("LanguageTextCount");
                if (textFunction != null)
                {
                    this.EventPublisher.Publish(new ServiceValidationAddedEvent(this, "LanguageTextCount", textFunction,
                        new ReadOnlyDictionary<string, object>(table)));
                }
            });
        }

        /// <summary>
        /// Adds to notFoundRegions, once per ID, every region that the copied text refers to but
        /// that is absent here. It returns true in every case, so every cloned text gets pasted.
        /// </summary>
        private bool ValidateLanguageTextPaste(LanguageText copiedObject, LanguageText pastedObject, Dictionary<int, int> notFoundRegions)
        {

            foreach (TextDefine txtDefine in copiedObject.TextDefines)
            {
                int v;
                if (this.GetLanguageRegions().FirstOrDefault(x => x.ID == txtDefine.RegionId) == null && !notFoundRegions.TryGetValue(txtDefine.RegionId, out v))
                {
                    notFoundRegions.Add(txtDefine.RegionId, -1);
                }

            }
            foreach (ILanguageRegion reg in this.GetLanguageRegions())
            {
                TextDefine f = pastedObject.TextDefines.FirstOrDefault(x => x.RegionId == reg.ID);
                if (f == null)
                {
                    pastedObject.TextDefines.Remove(f);
                }

            }

            return true;
        }

        /// <summary>
        /// Parallel arrays from the three header rows: position i describes region column i. The
        /// skip lists hold positions in the arrays as first read from the file.
        /// </summary>
        private class LanguageRegionDetails
        {
            public string[] ImportRegionFontTypes { get; set; }

            public string[] ImportRegionIDs { get; set; }

            public string[] ImportRegionNames { get; set; }

            public List<int> LanguageImportIndexToSkip { get; set; }

            public List<int> TableImportIndexToSkip { get; set; }
        }
    }
}
