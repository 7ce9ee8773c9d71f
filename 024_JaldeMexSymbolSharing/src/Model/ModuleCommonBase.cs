/*
 * Reads a source file into a symbols link, updates an existing link from the file again, and
 * writes a link back to a file, leaving the format-specific parsing and mapping to a derived
 * module. Read and UpdateWithCachedFile both re-read the format's settings, open the connection's
 * file through OpenDocument, run a fixed series of abstract steps on the parsed document, then
 * hand it back through OnCloseDocument. Publish opens the target file for writing and passes the
 * stream to OnPublish. ConnectionInfo and AssociatedLink are dereferenced without null checks by
 * Read, UpdateWithCachedFile and Publish, so they must be set first. The working dictionaries
 * exist only while a read or update runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using JaldeMex.SymbolSharing.Logging;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// Base of the file format modules: it opens the connection's file, then reads it into the
    /// link step by step (link information, data types, symbols) or updates the link from it,
    /// and writes the link to a file through OnPublish.
    /// </summary>
    public abstract partial class ModuleCommonBase : IModuleExtension, IDisposable
    {
        protected string _ModuleName;
        protected bool _EnsureUniqueSymbolNames;
        protected bool _EnsureUniqueDataTypeNames;
        protected string _Language;
        /// <summary>
        /// Set by OpenDocument when OnOpenDocument succeeds and cleared by Close; while it is
        /// false, GetSymbolsContainerInformation asks the derived module to collect the containers.
        /// </summary>
        protected bool _FileOpenned;
        protected LinkFormat _AssociatedLinkFormat;
        protected SimpleFileConnection _ConnectionInfo;
        protected IInternalSymbolsLink _AssociatedLink;
        protected SymbolsContainerIdentifierList _ContainerInformation;
        protected SymbolList _ListOfSymbols;
        protected DataTypeList _ListOfDataTypes;
        /// <summary>
        /// Created at the start of Read and UpdateContent and set to null at their end, so derived
        /// steps can only use it inside those calls.
        /// </summary>
        protected Dictionary<string, SourceDataTypeElement> _DataTypesToProcess;
        protected bool _CreatesGroups;
        protected bool _NeedAllIntermediateVersions = true;
        /// <summary>
        /// The base class only resets this to false at the start of Read and UpdateContent.
        /// </summary>
        protected bool _StopReadOnError;
        /// <summary>
        /// True only while UpdateContent runs, so a derived step can tell an update from a first
        /// read.
        /// </summary>
        protected bool _IsInUpdate;
        /// <summary>
        /// These four dictionaries are built by UpdateContent from the link's current content and
        /// dropped in its finally block; outside an update they are null.
        /// </summary>
        protected Dictionary<string, ExistingDataType> _ExistingDataTypes;
        protected Dictionary<string, ExistingSymbolListItem> _ExistingSymbols;
        protected Dictionary<string, SymbolsGroup> _ExistingSymbolGroups;
        protected Dictionary<string, FutureSymbol> _FutureSymbols;

        public IInternalSymbolsLink AssociatedLink
        {
            get { return _AssociatedLink; }
            // The uniqueness flags are copied to the link when it is assigned; a later change to
            // the module's fields reaches the link only if the link is assigned again.
            set
            {
                _AssociatedLink = value;
                if (_AssociatedLink != null)
                {
                    _AssociatedLink.EnsureUniqueSymbolNames = _EnsureUniqueSymbolNames;
                    _AssociatedLink.EnsureUniqueDataTypeNames = _EnsureUniqueDataTypeNames;
                }
            }
        }

        /// <summary>Only a SimpleFileConnection is taken; any other is reported through OnError.</summary>
        public IConnectionTo ConnectionInfo
        {
            get { return _ConnectionInfo; }
            set
            {
                // The previous connection is unsubscribed first, so it no longer asks this module
                // to validate its file.
                if (_ConnectionInfo != null) _ConnectionInfo.OnValidateQuery -= ValidateConnection;
                if (value == null)
                {
                    _ConnectionInfo = null;
                    return;
                }
                SimpleFileConnection TheConnection = value as SimpleFileConnection;
                if (TheConnection != null)
                {
                    _ConnectionInfo = TheConnection;
                    _ConnectionInfo.OnValidateQuery += ValidateConnection;
                }
                else RaiseError(ErrorCodes.ModuleInternalError, "Invalid connection object");
            }
        }

        public LinkFormat AssociatedLinkFormat
        {
            get { return _AssociatedLinkFormat; }
            set
            {
                _AssociatedLinkFormat = value;
                // A null format or description leaves the module name null, and messages then
                // begin with " Format".
                _ModuleName = value?.ModuleDescription?.ToString();
            }
        }

        public SymbolsContainerIdentifier SourceSymbolContainer { get; set; }

        public SymbolList ListOfSymbols
        {
            get { return _ListOfSymbols; }
            set { _ListOfSymbols = value; }
        }

        public DataTypeList ListOfDataTypes
        {
            get { return _ListOfDataTypes; }
            set { _ListOfDataTypes = value; }
        }

        public bool NeedAllIntermediateSourceFiles => _NeedAllIntermediateVersions;

        public bool IsOnlyDynamicUpdate => false;

        protected ModuleCommonBase()
        {
            _ContainerInformation = new SymbolsContainerIdentifierList();
            // For example, a UI culture of fr-CA gives "fr".
            _Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public event ModuleStateEventHandler OnSourceModified;
        public event ModuleWriteModeOnLinkHandler OnRequestWriteAccess;
        public event LinkSateFromModuleHandler OnRequestStateSetFromModule;
        public event ModuleErrorHandler OnError;
        public event QueryLinkCreationEventHander OnRequestVirtualLinkCreation;

        /// <summary>Parses the stream; Success when it is a document of the format.</summary>
        protected abstract SubscribeResult OnOpenDocument(Stream FromStream, out object TheSourceDocument);

        /// <summary>
        /// Called after each successful open, by Read, UpdateWithCachedFile and ValidateConnection,
        /// with the outcome, so a derived module can release the parsed document.
        /// </summary>
        protected virtual void OnCloseDocument(object SourceContent, SubscribeResult ProcessResult)
        {
        }

        protected abstract void OnDispose();
        protected abstract void OnClose();
        /// <summary>
        /// UpdateContent uses CollectSourceDataTypes, UpdateLinkInformation, UpdateDataTypes,
        /// CollectFutureSymbols, UpdateSymbols and AfterCleanningSymbols; Read uses
        /// OnFillLinkInformationInfoFromSource, CollectSourceDataTypes, LoadSourceDataTypes,
        /// CollectSourceSymbolsToBeLoaded and LoadSourceSymbols.
        /// </summary>
        protected abstract bool UpdateLinkInformation(object TheSourceDocumant);
        protected abstract bool UpdateDataTypes(object SourceContent);
        protected abstract bool UpdateSymbols(object SourceContent);
        protected abstract bool CollectFutureSymbols(object TheSourceDocumant);
        protected abstract bool LoadSourceSymbols(object SourceContent);
        protected abstract bool LoadSourceDataTypes(object SourceContent);
        protected abstract bool CollectSourceDataTypes(object SourceContent);
        protected abstract bool OnFillLinkInformationInfoFromSource(object SourceContent);
        protected abstract bool OnPublish(Stream DestinationContent);

        protected virtual void OnCollectSymbolsContainer()
        {
        }

        /// <summary>
        /// Receives the settings document after CreatesGroups has been read from it.
        /// </summary>
        protected virtual void OnGetSpecificModulesettings(XmlDocument TheSettings)
        {
        }

        /// <summary>
        /// Returning true by default keeps this optional step from failing the combined result in
        /// Read.
        /// </summary>
        protected virtual bool CollectSourceSymbolsToBeLoaded(object SourceContent)
        {
            return true;
        }

        /// <summary>
        /// Returning true by default keeps this optional step from failing the result of
        /// UpdateContent.
        /// </summary>
        protected virtual bool AfterCleanningSymbols()
        {
            return true;
        }

        /// <summary>The label of a connection parameter in the module's language; empty when it has none.</summary>
        public virtual string GetLabel(string ParameterName)
        {
            return "";
        }

        public virtual IConnectionTo CreatesNewConnection(SymbolsFormatAccess WhisedAccess)
        {
            return new SimpleFileConnection(WhisedAccess);
        }

        public SymbolsContainerIdentifierList GetSymbolsContainerInformation()
        {
            // Once a document is open, the list is returned as it stands without asking the
            // derived module again.
            if (!_FileOpenned) OnCollectSymbolsContainer();
            return _ContainerInformation;
        }

        public void Close()
        {
            // The derived module closes before the connection is disconnected.
            OnClose();
            _ConnectionInfo?.Disconnect();
            _FileOpenned = false;
        }

        public void Dispose()
        {
            OnDispose();
            _ContainerInformation?.Clear();
            _ContainerInformation = null;
            // Clearing these events drops the references the module holds to their subscribers.
            OnError = null;
            OnSourceModified = null;
            OnRequestVirtualLinkCreation = null;
            _ConnectionInfo?.Dispose();
            _ConnectionInfo = null;
            _AssociatedLinkFormat = null;
            _AssociatedLink = null;
        }

        public void SuspendEvents()
        {
        }

        public void ResumeEvents()
        {
        }

        protected void RaiseError(ErrorCodes TheError, string Info)
        {
            // Without a subscriber the error is not raised; callers also log it and record it on
            // the link.
            OnError?.Invoke(this, TheError, Info);
        }

        /// <summary>
        /// True when the exception comes from the framework, from this module's assembly or an
        /// assembly of its format, rather than from the application's code.
        /// </summary>
        protected bool IsInternalException(Exception TheException)
        {
            // An exception without a target method is counted as internal.
            if (TheException.TargetSite == null) return true;
            string Name = TheException.TargetSite.Module.Name;
            // GetType gives the concrete derived module, so this tests the derived module's
            // assembly, whereas IsEngineException uses the assembly of ModuleCommonBase itself.
            if (Name == "mscorlib.dll" || Name == "<In Memory Module>" || Name == GetType().Assembly.ManifestModule.Name) return true;
            return _AssociatedLinkFormat != null && _AssociatedLinkFormat.IsAssemblyIsThisFormat(Name);
        }

        /// <summary>True when the exception comes from the engine's assembly.</summary>
        protected bool IsEngineException(Exception TheException)
        {
            return TheException.TargetSite != null && TheException.TargetSite.Module.Name == typeof(ModuleCommonBase).Assembly.ManifestModule.Name;
        }

        protected void ManageReadInteruptedOnReadError(string ErrorMessage, ErrorCodes TheErrorCode, DataExchangeErrorCode TheErrorInformation)
        {
            // The message is prefixed with the connection's identifier in the log, recorded on the
            // link, and raised as an error.
            LogHelper.Error(_ConnectionInfo?.IdentifierName + "->" + ErrorMessage);
            _AssociatedLink.AddDataErrorInfo(TheErrorInformation, ErrorMessage);
            RaiseError(TheErrorCode, ErrorMessage);
        }

        /// <summary>
        /// Reads the source: link information, then data types (collected, then loaded), then
        /// symbols. Each step runs even after an earlier one failed; Success needs them all.
        /// </summary>
        public SubscribeResult Read()
        {
            // Settings are read again on each call, so a change to the format's ModuleParameters
            // takes effect on the next read.
            GetModuleSettings();
            object TheSourceDocument;
            SubscribeResult Result = OpenDocument(out TheSourceDocument, _ConnectionInfo.IdentifierName);
            // When the open fails, OnCloseDocument is not called because there is no document.
            if (Result != SubscribeResult.Success) return Result;
            // DataError stays the result unless every step succeeds, and also when a step throws.
            Result = SubscribeResult.DataError;
            try
            {
                _StopReadOnError = false;
                _DataTypesToProcess = new Dictionary<string, SourceDataTypeElement>();
                bool Done = OnFillLinkInformationInfoFromSource(TheSourceDocument);
                // The &= operator does not short-circuit, so later steps still run after one
                // returns false; for example, if CollectSourceDataTypes fails, LoadSourceDataTypes
                // still runs and the result is DataError.
                Done &= CollectSourceDataTypes(TheSourceDocument);
                Done &= LoadSourceDataTypes(TheSourceDocument);
                Done &= CollectSourceSymbolsToBeLoaded(TheSourceDocument);
                Done &= LoadSourceSymbols(TheSourceDocument);
                _DataTypesToProcess.Clear();
                _DataTypesToProcess = null;
                if (Done) Result = SubscribeResult.Success;
            }
            catch (Exception Ex)
            {
                string Text = _ModuleName + " Format : invalid data";
                LogHelper.Error(Text, Ex);
                // The exception's message is added to the error recorded on the link.
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, Text + " (" + Ex.Message + ")");
                RaiseError(ErrorCodes.ModuleDataError, Text);
                Result = SubscribeResult.DataError;
            }
            finally
            {
                // The document is closed with the final result, whether the steps succeeded,
                // failed or threw.
                OnCloseDocument(TheSourceDocument, Result);
            }
            return Result;
        }

        public PublishResult Publish()
        {
            // The link's own connection is used as the target.
            return Publish(_AssociatedLinkFormat, _AssociatedLink.Connection);
        }

        public PublishResult Publish(IConnectionTo WithConnection)
        {
            return Publish(_AssociatedLinkFormat, WithConnection);
        }

        /// <summary>Writes the link into the connection's file, created or truncated.</summary>
        public PublishResult Publish(LinkFormat WithLinkFormat, IConnectionTo WithConnection)
        {
            SimpleFileConnection TheConnection = WithConnection as SimpleFileConnection;
            // A connection that is not a file connection is rejected before any file is touched.
            if (TheConnection == null)
            {
                string Text = "Bad Connection for " + WithConnection?.IdentifierName;
                LogHelper.Error(Text);
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, Text);
                RaiseError(ErrorCodes.ModuleInternalError, Text);
                return PublishResult.BadProduct;
            }
            bool Done = false;
            Stream TheStream = null;
            try
            {
                // An existing file is emptied and a missing one is created; FileShare.None keeps
                // others from opening it while it is written.
                FileMode Mode = File.Exists(TheConnection.IdentifierName) ? FileMode.Truncate : FileMode.Create;
                TheStream = new FileStream(TheConnection.IdentifierName, Mode, FileAccess.Write, FileShare.None);
                // Settings are read only after the file has been opened, so a failure to open
                // skips them.
                GetModuleSettings();
                Done = OnPublish(TheStream);
                // Modified flags are reset only after a successful write, so a failed publish
                // leaves the link marked as modified.
                if (Done) _AssociatedLink.ResetAllModifiedFlag();
            }
            catch (Exception Ex)
            {
                string Text = "Error in the Publish process for " + TheConnection.IdentifierName;
                LogHelper.Error(Text, Ex);
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, Text + " (" + Ex.Message + ")");
                RaiseError(ErrorCodes.ModulePublishError, Text);
                // The connection's status distinguishes a permission failure from any other I/O
                // failure.
                if (Ex is UnauthorizedAccessException) TheConnection.SourceAccessDenied();
                else TheConnection.ConnectionError();
            }
            finally
            {
                // The stream is closed even if OnPublish throws.
                TheStream?.Close();
            }
            return Done ? PublishResult.Success : PublishResult.BadProduct;
        }

        /// <summary>Updates the link from the connection's file; FileName is not used.</summary>
        public bool UpdateWithCachedFile(string FileName)
        {
            GetModuleSettings();
            object TheSourceDocument;
            SubscribeResult Opened = OpenDocument(out TheSourceDocument, _ConnectionInfo.IdentifierName);
            // When the file cannot be opened, the link is left untouched.
            if (Opened != SubscribeResult.Success) return false;
            bool Done = false;
            try
            {
                // Done stays false if UpdateContent throws, so the method then returns false.
                Done = UpdateContent(TheSourceDocument);
            }
            catch (Exception Ex)
            {
                string Text = _ModuleName + " Format : invalid data";
                LogHelper.Error(Text, Ex);
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, Text);
                RaiseError(ErrorCodes.ModuleDataError, Text);
            }
            finally
            {
                OnCloseDocument(TheSourceDocument, Done ? SubscribeResult.Success : SubscribeResult.DataError);
            }
            return Done;
        }

        /// <summary>A missing file gives Void, a file that the module does not accept Unknown.</summary>
        private SourceValidateConnectionStatus ValidateConnection(IConnectionTo TheConnection)
        {
            SimpleFileConnection Connection = TheConnection as SimpleFileConnection;
            // A missing file, or a connection that is not a file connection, is reported as Void
            // without being opened.
            if (Connection == null || !File.Exists(Connection.IdentifierName)) return SourceValidateConnectionStatus.Void;
            try
            {
                // FileShare.ReadWrite allows validation while another process has the file open
                // for writing.
                using (Stream S = new FileStream(Connection.IdentifierName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    object Doc;
                    SubscribeResult R = OnOpenDocument(S, out Doc);
                    OnCloseDocument(Doc, R);
                    return R == SubscribeResult.Success ? SourceValidateConnectionStatus.OK : SourceValidateConnectionStatus.Unknown;
                }
            }
            catch (IOException)
            {
                return SourceValidateConnectionStatus.EmptyFile;
            }
            catch (Exception)
            {
                return SourceValidateConnectionStatus.Unknown;
            }
        }

        private SubscribeResult OpenDocument(out object TheDoc, string FileName)
        {
            TheDoc = null;
            // Existence is checked through the connection, while FileName is what gets opened;
            // callers pass the connection's identifier for both.
            if (!_ConnectionInfo.Exist())
            {
                _ConnectionInfo.SourceAccessDenied();
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, "File not found " + FileName);
                return SubscribeResult.BadProduct;
            }
            // The file date is recorded before parsing, so it is set even when the file turns out
            // not to be of this format.
            _AssociatedLink.SourceFileDate = File.GetLastWriteTime(FileName);
            try
            {
                using (Stream S = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    SubscribeResult Result = OnOpenDocument(S, out TheDoc);
                    if (Result == SubscribeResult.Success)
                    {
                        _FileOpenned = true;
                        _ConnectionInfo.ConnectionEstablished();
                    }
                    else
                    {
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, "Not a " + _ModuleName + " file: " + FileName);
                        // An AccessDenied status is kept instead of being replaced by a general
                        // connection error.
                        if (_ConnectionInfo.Status != ConnectionStatus.AccessDenied) _ConnectionInfo.ConnectionError();
                    }
                    return Result;
                }
            }
            catch (Exception Ex)
            {
                string Text = "Could not correctly load the file";
                LogHelper.Error(Text + " " + FileName, Ex);
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, Text + " " + FileName);
                RaiseError(ErrorCodes.ModuleDataError, Text);
                if (Ex is UnauthorizedAccessException) _ConnectionInfo.SourceAccessDenied();
                else _ConnectionInfo.ConnectionError();
                return SubscribeResult.BadProduct;
            }
        }

        /// <summary>
        /// Reads the format's settings: CreatesGroups Value="true" makes the module put symbols in
        /// groups.
        /// </summary>
        private void GetModuleSettings()
        {
            XmlDocument Doc = new XmlDocument();
            // With no resolver, the parameters cannot pull in external entities or documents.
            Doc.XmlResolver = null;
            // With no format or no parameters, an empty Parameters element is parsed, and
            // CreatesGroups keeps its previous value.
            Doc.InnerXml = _AssociatedLinkFormat?.ModuleParameters ?? "<Parameters />";
            XmlNode Node = Doc.DocumentElement["CreatesGroups"];
            XmlAttribute Attr = Node?.Attributes["Value"];
            // The comparison is case-sensitive: Value="True" sets the flag to false.
            if (Attr != null) _CreatesGroups = Attr.Value == "true";
            OnGetSpecificModulesettings(Doc);
        }

        private void CollectExistingDataTypes(DataTypeList TheList)
        {
            foreach (DataTypeListItem Item in TheList)
            {
                DataTypeBase T = Item as DataTypeBase;
                // Groups are walked recursively; when an ID occurs twice, the first item found is
                // kept.
                if (T == null) CollectExistingDataTypes(((DataTypesGroup)Item).DataTypes);
                else if (!_ExistingDataTypes.ContainsKey(T.ID)) _ExistingDataTypes.Add(T.ID, new ExistingDataType { TheDataType = T });
            }
        }

        /// <summary>Symbols and groups by full name; a group is also kept in _ExistingSymbolGroups.</summary>
        private void CollectExistingSymbols(SymbolList TheList)
        {
            foreach (SymbolsListItem Item in TheList)
            {
                SymbolsGroup G = Item as SymbolsGroup;
                if (G != null)
                {
                    // A group's members are collected before the group itself; the first item
                    // found under a full name is kept.
                    CollectExistingSymbols(G.Symbols);
                    if (!_ExistingSymbolGroups.ContainsKey(G.FullName)) _ExistingSymbolGroups.Add(G.FullName, G);
                }
                ExistingSymbolListItem Entry = ExistingSymbolListItem.For(Item);
                if (Entry != null && !_ExistingSymbols.ContainsKey(Item.FullName))
                    _ExistingSymbols.Add(Item.FullName, Entry);
            }
        }

        /// <summary>
        /// Updates the link from the source: items that the source still holds are marked by the
        /// derived module; the others are disposed at the end.
        /// </summary>
        private bool UpdateContent(object TheSourceDocument)
        {
            bool Result = false;
            _IsInUpdate = true;
            _StopReadOnError = false;
            _ExistingDataTypes = new Dictionary<string, ExistingDataType>();
            _DataTypesToProcess = new Dictionary<string, SourceDataTypeElement>();
            _ExistingSymbols = new Dictionary<string, ExistingSymbolListItem>();
            _ExistingSymbolGroups = new Dictionary<string, SymbolsGroup>();
            _FutureSymbols = new Dictionary<string, FutureSymbol>();
            // The snapshot is taken before the derived steps run, because those steps mark the
            // entries they find again in the source.
            CollectExistingDataTypes(_ListOfDataTypes);
            CollectExistingSymbols(_ListOfSymbols);
            try
            {
                // If the source's data types cannot be collected, nothing in the link is updated
                // or disposed.
                if (CollectSourceDataTypes(TheSourceDocument))
                {
                    UpdateLinkInformation(TheSourceDocument);
                    // The && operator short-circuits: if UpdateDataTypes fails,
                    // CollectFutureSymbols and UpdateSymbols do not run and no symbols are
                    // disposed, but unmarked data types are still disposed below.
                    if (UpdateDataTypes(TheSourceDocument) && CollectFutureSymbols(TheSourceDocument))
                    {
                        Result = UpdateSymbols(TheSourceDocument);
                        foreach (ExistingSymbolListItem S in _ExistingSymbols.Values)
                            if (!S.HasBeenUpdated && !(S.TheSymbol is SymbolsGroup)) S.TheSymbol.Dispose();
                        Result &= AfterCleanningSymbols();
                    }
                    foreach (ExistingDataType T in _ExistingDataTypes.Values)
                        if (!T.HasBeenUpdated) T.TheDataType.Dispose();
                }
            }
            finally
            {
                // The update state is cleared even when a step throws; the exception itself is
                // caught by UpdateWithCachedFile.
                _IsInUpdate = false;
                _FutureSymbols?.Clear();
                _FutureSymbols = null;
                _ExistingSymbols?.Clear();
                _ExistingSymbols = null;
                _DataTypesToProcess?.Clear();
                _DataTypesToProcess = null;
                _ExistingDataTypes?.Clear();
                _ExistingDataTypes = null;
                _ExistingSymbolGroups?.Clear();
                _ExistingSymbolGroups = null;
            }
            return Result;
        }
    }
}
