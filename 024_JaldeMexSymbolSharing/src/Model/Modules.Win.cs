using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    public delegate void SymbolSharingManagerErrorHandler(ErrorCodes TheError, string Info);

    /// <summary>Which formats an application is offered: those of the host application, or all those that give a link object.</summary>
    public enum FormatVisibility
    {
        HOST_APPLICATION = 0,
        WithLinkObject,
    }

    /// <summary>One kind of file that a format reads or writes, as an open-file dialog filter.</summary>
    public class FileSupportInformation
    {
        public FileSupportInformation(MultiLanguageString TheFilterText, string TheExtension)
        {
            FileOpenFilterText = TheFilterText;
            FileExtension = TheExtension;
        }

        public MultiLanguageString FileOpenFilterText { get; }
        /// <summary>The pattern of the files ("*.xml").</summary>
        public string FileExtension { get; }

        /// <summary>The format that reads or writes the files.</summary>
        public LinkFormat Owner { get; internal set; }

        /// <summary>The 0-based place of this kind among its format's file kinds.</summary>
        public int FileExtensionIndex { get; internal set; }
    }

    public partial class LinkFormat
    {
        /// <summary>The file kinds of the format; one per extension of FileExtension (";" separated).</summary>
        public List<FileSupportInformation> ListOfFileSupportInformation
        {
            get
            {
                List<FileSupportInformation> Result = new List<FileSupportInformation>();
                if (string.IsNullOrEmpty(FileExtension)) return Result;
                foreach (string Ext in FileExtension.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string Pattern = Ext.Trim();
                    if (!Pattern.StartsWith("*")) Pattern = "*" + (Pattern.StartsWith(".") ? Pattern : "." + Pattern);
                    Result.Add(new FileSupportInformation(Name + " (" + Pattern + ")", Pattern) { Owner = this, FileExtensionIndex = Result.Count });
                }
                return Result;
            }
        }

        /// <summary>The version of the format's module.</summary>
        public string Version
        {
            get
            {
                try { return CreatesModuleType().Assembly.GetName().Version.ToString(); }
                catch (Exception) { return "1.0"; }
            }
        }

        private Type CreatesModuleType()
        {
            string FilePath = Path.Combine(SymbolsSharingManager.ModuleFolder ?? string.Empty, AssemblyName + ".dll");
            System.Reflection.Assembly TheAssembly = File.Exists(FilePath) ? System.Reflection.Assembly.LoadFrom(FilePath) : System.Reflection.Assembly.Load(AssemblyName);
            return TheAssembly.GetType(ModuleTypeName, true);
        }

        /// <summary>The kind of equipment the format stands for: a format is made for one family of controllers.</summary>
        public string EquipmentKind
        {
            get { return Name; }
        }

        /// <summary>A format without file kinds connects to a device or a project.</summary>
        public bool SupportsDynamicConnection
        {
            get { return string.IsNullOrEmpty(FileExtension); }
        }

        public bool SupportsFileConnection
        {
            get { return !string.IsNullOrEmpty(FileExtension); }
        }

        /// <summary>True when a link can be written in this format.</summary>
        public bool CanPublish
        {
            get { return FormatAccess == SymbolsFormatAccess.ReadTarget || FormatAccess == SymbolsFormatAccess.ReadWriteTarget || FormatAccess == SymbolsFormatAccess.Any; }
        }

        /// <summary>True when a link can be read from this format.</summary>
        public bool CanSubscribe
        {
            get { return FormatAccess == SymbolsFormatAccess.ReadSource || FormatAccess == SymbolsFormatAccess.ReadWriteTarget || FormatAccess == SymbolsFormatAccess.Any; }
        }
    }

    public static partial class SymbolsSharingManager
    {
        /// <summary>A factory that offers the formats that give the wished access.</summary>
        public static LinkFactory GetNewLinkFactory(SymbolsFormatAccess WishedAccess)
        {
            return GetNewLinkFactory(WishedAccess, FormatVisibility.HOST_APPLICATION);
        }

        /// <summary>
        /// A link of the application's own: no format and no source, its content is made in the
        /// editor. It is added to the links.
        /// </summary>
        public static ISymbolsLink CreatesInternalSourceLink(string LinkName)
        {
            SymbolsLink TheLink = new SymbolsLink(null, null);
            if (!string.IsNullOrEmpty(LinkName)) TheLink.Name = LinkName;
            AddLink(TheLink);
            return TheLink;
        }

        /// <summary>A factory that offers the formats that give the wished access.</summary>
        public static LinkFactory GetNewLinkFactory(SymbolsFormatAccess WishedAccess, FormatVisibility Visibility)
        {
            LinkFactory Factory = new LinkFactory();
            Factory.SetWishedAccess(WishedAccess);
            return Factory;
        }
    }

    public partial class LinkFactory : IDisposable
    {
        private SymbolsFormatAccess _WishedAccess = SymbolsFormatAccess.ReadWriteTarget;
        private bool _ForFileLinkOnly;
        private string _ForManufacturer = string.Empty;
        private string _ForEquipmentOnly = string.Empty;
        private bool _AllowGenericFormats = true;
        private SymbolsContainerIdentifierList _AvailableSymbolContainer = new SymbolsContainerIdentifierList();
        private SymbolsContainerIdentifier _SelectedSymbolsContainer;
        private bool _LastReady;

        public event LinkEventHandler OnSupportedFormatsChanged;
        public event LinkEventHandler OnSelectedFormatChanged;
        public event LinkEventHandler OnReadyToAccessSymbolsChanged;
        public event LinkEventHandler OnNeedToSelectLinkContainerChanged;
        public event LinkEventHandler OnManufacturerFilterChanged;
        public event LinkEventHandler OnEquipmentFilterChanged;

        internal void SetWishedAccess(SymbolsFormatAccess WishedAccess)
        {
            _WishedAccess = WishedAccess;
        }

        public LinkFormat SelectedLinkFormat
        {
            get { return _Format; }
        }

        /// <summary>Only formats that connect to a file are offered.</summary>
        public bool ForFileLinkOnly
        {
            get { return _ForFileLinkOnly; }
            set { if (_ForFileLinkOnly != value) { _ForFileLinkOnly = value; SupportedFormatsChanged(); } }
        }

        private bool _ForDynamicLinkOnly;

        /// <summary>Only formats that connect to a device or a project (no file) are offered.</summary>
        public bool ForDynamicLinkOnly
        {
            get { return _ForDynamicLinkOnly; }
            set { if (_ForDynamicLinkOnly != value) { _ForDynamicLinkOnly = value; SupportedFormatsChanged(); } }
        }

        internal static void InitializeModuleOf(IModuleExtension TheModule, LinkFormat TheFormat)
        {
            InitializeModule(TheModule, TheFormat);
        }

        /// <summary>Only formats of this manufacturer are offered; empty for all.</summary>
        public string ForManufacturer
        {
            get { return _ForManufacturer; }
            set
            {
                value = value ?? string.Empty;
                if (_ForManufacturer == value) return;
                _ForManufacturer = value;
                OnManufacturerFilterChanged?.Invoke(this, null);
                SupportedFormatsChanged();
            }
        }

        /// <summary>Only formats for this kind of equipment are offered; empty for all.</summary>
        public string ForEquipmentOnly
        {
            get { return _ForEquipmentOnly; }
            set
            {
                value = value ?? string.Empty;
                if (_ForEquipmentOnly == value) return;
                _ForEquipmentOnly = value;
                OnEquipmentFilterChanged?.Invoke(this, null);
                SupportedFormatsChanged();
            }
        }

        /// <summary>The formats of no manufacturer ("Generic") are offered beside the filtered ones.</summary>
        public bool AllowGenericFormats
        {
            get { return _AllowGenericFormats; }
            set { if (_AllowGenericFormats != value) { _AllowGenericFormats = value; SupportedFormatsChanged(); } }
        }

        /// <summary>The known formats that pass the access and the filters.</summary>
        public LinkFormatList SupportedFormats
        {
            get
            {
                LinkFormatList Result = new LinkFormatList();
                foreach (LinkFormat F in SymbolsSharingManager.ListOfSupportedFormat)
                    if (IsOffered(F)) Result.Add(F);
                return Result;
            }
        }

        private bool IsOffered(LinkFormat F)
        {
            bool AccessOK;
            switch (_WishedAccess)
            {
                case SymbolsFormatAccess.ReadSource: AccessOK = F.CanSubscribe; break;
                case SymbolsFormatAccess.ReadTarget: AccessOK = F.CanPublish; break;
                default: AccessOK = true; break;
            }
            if (!AccessOK) return false;
            if (_ForFileLinkOnly && !F.SupportsFileConnection) return false;
            if (_ForDynamicLinkOnly && !F.SupportsDynamicConnection) return false;
            if (!string.IsNullOrEmpty(_ForEquipmentOnly) && !string.Equals(F.EquipmentKind, _ForEquipmentOnly, StringComparison.OrdinalIgnoreCase)) return false;
            bool Generic = string.IsNullOrEmpty(F.Manufacturer) || F.Manufacturer == "Generic";
            if (!string.IsNullOrEmpty(_ForManufacturer) && !string.Equals(F.Manufacturer, _ForManufacturer, StringComparison.OrdinalIgnoreCase))
                if (!(Generic && _AllowGenericFormats)) return false;
            return true;
        }

        /// <summary>The open-file filters of the offered formats, in the order SelectLinkFormat(int) takes.</summary>
        public List<FileSupportInformation> FormatSelectionOpenFilters
        {
            get
            {
                List<FileSupportInformation> Result = new List<FileSupportInformation>();
                foreach (LinkFormat F in FilterFormats()) Result.AddRange(F.ListOfFileSupportInformation);
                return Result;
            }
        }

        private List<LinkFormat> FilterFormats()
        {
            List<LinkFormat> Result = new List<LinkFormat>();
            foreach (LinkFormat F in SupportedFormats)
                foreach (FileSupportInformation I in F.ListOfFileSupportInformation) Result.Add(F);
            return Result;
        }

        /// <summary>The 1-based filter of the selected format, 1 when none is selected.</summary>
        public int FormatSelectionOpenFilterDefaultIndex
        {
            get
            {
                if (_Format == null) return 1;
                int Index = FilterFormats().FindIndex(f => f.ID == _Format.ID);
                return Index < 0 ? 1 : Index + 1;
            }
        }

        /// <summary>Selects the format of the 0-based filter of FormatSelectionOpenFilters.</summary>
        public bool SelectLinkFormat(int FilterIndex)
        {
            List<LinkFormat> Formats = FilterFormats();
            if (FilterIndex < 0 || FilterIndex >= Formats.Count) return false;
            if (_Format != null && _Format.ID == Formats[FilterIndex].ID && _Connection != null) return true;
            return SelectLinkFormat(Formats[FilterIndex].ID);
        }

        /// <summary>The containers of the source, asked of the module the first time they are read after the source changed.</summary>
        public SymbolsContainerIdentifierList AvailableSymbolContainer
        {
            get
            {
                if (!_ContainersKnown) FindSymbolContainers();
                return _AvailableSymbolContainer;
            }
        }

        private bool _ContainersKnown;

        private void FindSymbolContainers()
        {
            _ContainersKnown = true;
            _AvailableSymbolContainer = new SymbolsContainerIdentifierList();
            if (_Module == null || _Connection == null || !_Connection.Exist()) return;
            try
            {
                SymbolsContainerIdentifierList Found = _Module.GetSymbolsContainerInformation();
                if (Found != null) _AvailableSymbolContainer = Found;
            }
            catch (Exception Ex)
            {
                SymbolsSharingManager.RaiseError(ErrorCodes.SYS_SourceLoadError, Ex.Message);
            }
            if (_AvailableSymbolContainer.Count == 1) _SelectedSymbolsContainer = _AvailableSymbolContainer[0];
        }

        public SymbolsContainerIdentifier SelectedSymbolsContainer
        {
            get { return _SelectedSymbolsContainer; }
        }

        /// <summary>A source with several containers needs one chosen before the link is created.</summary>
        public bool NeedToSelectLinkContainer
        {
            get { return _ContainersKnown && _AvailableSymbolContainer.Count > 1 && _SelectedSymbolsContainer == null; }
        }

        public void SelectSymbolsContainer(SymbolsContainerIdentifier TheContainer)
        {
            _SelectedSymbolsContainer = TheContainer;
            if (_Module != null) _Module.SourceSymbolContainer = TheContainer;
            OnNeedToSelectLinkContainerChanged?.Invoke(this, null);
            CheckReadyToAccessSymbols();
        }

        public void Dispose()
        {
            if (_Connection != null) _Connection.OnStatusChange -= Connection_OnStatusChange;
            _Module?.Dispose();
            _Module = null;
            OnSupportedFormatsChanged = null;
            OnSelectedFormatChanged = null;
            OnReadyToAccessSymbolsChanged = null;
            OnNeedToSelectLinkContainerChanged = null;
            OnManufacturerFilterChanged = null;
            OnEquipmentFilterChanged = null;
        }

        private void SupportedFormatsChanged()
        {
            OnSupportedFormatsChanged?.Invoke(this, null);
        }

        partial void WhenFormatSelected();

        partial void WhenFormatSelected()
        {
            _AvailableSymbolContainer = new SymbolsContainerIdentifierList();
            _ContainersKnown = false;
            _SelectedSymbolsContainer = null;
            _LastReady = false;
            if (_Connection != null) _Connection.OnStatusChange += Connection_OnStatusChange;
            OnSelectedFormatChanged?.Invoke(this, null);
        }

        private void Connection_OnStatusChange(IConnectionTo TheConnection)
        {
            // A new source may hold other containers: they are asked for again when read.
            _ContainersKnown = false;
            _AvailableSymbolContainer = new SymbolsContainerIdentifierList();
            _SelectedSymbolsContainer = null;
            OnNeedToSelectLinkContainerChanged?.Invoke(this, null);
            CheckReadyToAccessSymbols();
        }

        private void CheckReadyToAccessSymbols()
        {
            // Checking asks the module to validate the source: only done for a listener.
            if (OnReadyToAccessSymbolsChanged == null) return;
            bool Ready = ReadyToAccessSymbols && !NeedToSelectLinkContainer;
            if (Ready != _LastReady)
            {
                _LastReady = Ready;
                OnReadyToAccessSymbolsChanged?.Invoke(this, null);
            }
        }
    }

    public partial class SymbolsContainerIdentifier
    {
        /// <summary>The text shown for the container: its path, else its name.</summary>
        public string Label
        {
            get { return string.IsNullOrEmpty(Path) ? Name : Path; }
        }
    }
}

namespace JaldeMex.SymbolSharing
{
    public static class MultiLanguageStringExtensions
    {
        /// <summary>The text in the language, empty when it has none.</summary>
        public static string ToString(this MultiLanguageString Text, string Language)
        {
            return ToString(Text, Language, false);
        }

        /// <summary>The text in the language; when it has none and UseDefault is set, the default text.</summary>
        public static string ToString(this MultiLanguageString Text, string Language, bool UseDefault)
        {
            if (Text == null) return string.Empty;
            string Result = Text.GetString(Language);
            if (Result == null && Language != null && Language.Length > 2) Result = Text.GetString(Language.Substring(0, 2));
            if (Result == null && UseDefault) Result = Text.ToString();
            return Result ?? string.Empty;
        }
    }

    /// <summary>What the format list tells of the manufacturers and their equipment.</summary>
    public static class FormatUtility
    {
        /// <summary>The kinds of equipment that the known formats of the manufacturer stand for.</summary>
        public static object[] GetListOfEquipmentPerManufacturer(string Manufacturer)
        {
            List<object> Result = new List<object>();
            foreach (LinkFormat F in SymbolsSharingManager.ListOfSupportedFormat)
            {
                if (!string.Equals(F.Manufacturer, Manufacturer, StringComparison.OrdinalIgnoreCase)) continue;
                if (!Result.Contains(F.EquipmentKind)) Result.Add(F.EquipmentKind);
            }
            return Result.ToArray();
        }
    }
}
