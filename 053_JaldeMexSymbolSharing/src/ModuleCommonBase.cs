/*
 * Serves as the base for symbol-sharing format modules that read a symbol source file into a
 * link's symbol and data-type lists, update those lists in place, or publish them back to a file.
 * The public entry points Read, Update and Publish first compare the calling assembly's public key
 * with a stored key. They then reload the module parameters, open the file through the connection
 * and call abstract hooks, which derived formats implement, in a fixed order. Exceptions are
 * sorted by the module that threw them: ones from this assembly, the core library, the format's
 * assemblies or the engine become logged data errors, and all others are wrapped as
 * UserCodeException and rethrown. Update first takes a snapshot of the existing items in temporary
 * dictionaries, so that items left unmatched can be disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Xml;
using JaldeMex.SymbolSharing.Logging;
using JaldeMex.SymbolSharing.PacDrive3Format;

namespace JaldeMex.SymbolSharing
{
	/// <summary>
	/// Derived formats supply parsing and writing through the abstract hooks, while this class owns
	/// the connection, the settings parsing, the error reporting and the order in which the hooks
	/// run.
	/// </summary>
	public abstract class ModuleCommonBase : IModuleExtension, IDisposable
	{
		/// <summary>
		/// GetModuleSettings chooses this from the Mode attribute of the ChangeResolution
		/// parameter; it sets NotSupported only when that element is absent.
		/// </summary>
		protected enum ResolutionDrivenType
		{
			NotSupported,
			IdDriven,
			NameDriven,
			AddressDriven
		}

		/// <summary>
		/// Derived from the link format's module description and used as the prefix of the "Format
		/// : invalid data" messages.
		/// </summary>
		protected string _ModuleName;

		/// <summary>
		/// These two flags are copied onto the link only when AssociatedLink is assigned, so a
		/// later change to them does not reach a link that is already assigned.
		/// </summary>
		protected bool _EnsureUniqueSymbolNames;

		protected bool _EnsureUniqueDataTypeNames;

		protected string _Language;

		protected bool _FileOpenned;

		protected LinkFormat _AssociatedLinkFormat;

		protected SimpleFileConnection _ConnectionInfo;

		protected IInternalSymbolsLink _AssociatedLink;

		protected SymbolsContainerIdentifierList _ContainerInformation;

		protected SymbolList _ListOfSymbols;

		protected DataTypeList _ListOfDataTypes;

		/// <summary>
		/// Lives only during Read and UpdateContent, which create it at the start and clear it and
		/// set it to null at the end, so hooks can use it only inside those calls.
		/// </summary>
		protected Dictionary<string, SourceDataTypeElement> _DataTypesToProcess;

		protected bool _CreatesGroups;

		/// <summary>
		/// Exposed as NeedAllIntermediateSourceFiles.
		/// </summary>
		protected bool _NeedAllIntermediateVersions = true;

		/// <summary>
		/// Reset to false at the start of every Read and every update; the base class itself never
		/// sets it to true.
		/// </summary>
		protected bool _StopReadOnError;

		protected ResolutionDrivenType _ResolutionDrivenType;

		/// <summary>
		/// True only while UpdateContent runs; its finally block resets it even when an exception
		/// occurs.
		/// </summary>
		protected bool _IsInUpdate;

		/// <summary>
		/// Maps data-type IDs and symbol full names to wrappers for the items that were already in
		/// the lists when an update began; UpdateContent fills them and then empties and discards
		/// them when it ends.
		/// </summary>
		protected Dictionary<string, ExistingDataType> _ExistingDataTypes;

		protected Dictionary<string, ExistingSymbol> _ExistingSymbols;

		/// <summary>
		/// Created empty at the start of UpdateContent and discarded when it ends.
		/// </summary>
		protected Dictionary<string, FutureSymbol> _FutureSymbols;

		// Replace with the public key expected from the calling assembly.
		private static byte[] _ExpectedSignatureKey = new byte[1]
		{
			0
		};

		public IInternalSymbolsLink AssociatedLink
		{
			get
			{
				return _AssociatedLink;
			}
			set
			{
				// The flags are pushed only after the field is set, and a null link is stored
				// without them.
				_AssociatedLink = value;
				if (_AssociatedLink != null)
				{
					_AssociatedLink.EnsureUniqueSymbolNames = _EnsureUniqueSymbolNames;
					_AssociatedLink.EnsureUniqueDataTypeNames = _EnsureUniqueDataTypeNames;
				}
			}
		}

		public IConnectionTo ConnectionInfo
		{
			get
			{
				return _ConnectionInfo;
			}
			set
			{
				// Clearing the connection first detaches the validation handler, so the old
				// connection no longer calls back into this module.
				if (value == null)
				{
					if (_ConnectionInfo != null)
					{
						_ConnectionInfo.OnValidateQuery -= ValidateConnection;
					}
					_ConnectionInfo = null;
					return;
				}
				// Only a SimpleFileConnection is accepted; any other type leaves the current
				// connection and its handler unchanged and raises OnError instead.
				SimpleFileConnection simpleFileConnection = value as SimpleFileConnection;
				if (simpleFileConnection != null)
				{
					if (_ConnectionInfo != null)
					{
						_ConnectionInfo.OnValidateQuery -= ValidateConnection;
					}
					_ConnectionInfo = simpleFileConnection;
					_ConnectionInfo.OnValidateQuery += ValidateConnection;
				}
				else
				{
					OnError(this, ErrorCodes.ModuleInternalError, "Invalid connection object");
				}
			}
		}

		public LinkFormat AssociatedLinkFormat
		{
			get
			{
				return _AssociatedLinkFormat;
			}
			set
			{
				// The module name is recomputed only when a different format is assigned, and
				// assigning null clears it.
				if (_AssociatedLinkFormat != value)
				{
					_AssociatedLinkFormat = value;
					if (_AssociatedLinkFormat != null)
					{
						_ModuleName = _AssociatedLinkFormat.ModuleDescription.ToString();
					}
					else
					{
						_ModuleName = null;
					}
				}
			}
		}

		public SymbolsContainerIdentifier SourceSymbolContainer { get; set; }

		public SymbolList ListOfSymbols
		{
			get
			{
				return _ListOfSymbols;
			}
			set
			{
				_ListOfSymbols = value;
			}
		}

		public DataTypeList ListOfDataTypes
		{
			get
			{
				return _ListOfDataTypes;
			}
			set
			{
				_ListOfDataTypes = value;
			}
		}

		public bool NeedAllIntermediateSourceFiles => _NeedAllIntermediateVersions;

		public bool IsOnlyDynamicUpdate => false;

		public ModuleCommonBase()
		{
			_ContainerInformation = new SymbolsContainerIdentifierList();
			// Stores the two-letter ISO code of the current UI culture, for example "en" under an
			// English UI.
			_Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		/// <summary>
		/// The derived class parses the stream into a document object. OpenModuleNameDocument
		/// closes the stream as soon as this returns, so the content must be read fully here. A
		/// false return is treated as a connection error.
		/// </summary>
		protected abstract bool OnOpenModuleNameDocument(Stream FromStream, out object TheSourceDocument);

		protected virtual void OnCloseModuleNameDocument(object SourceContent)
		{
		}

		protected abstract void OnDispose();

		protected abstract void OnClose();

		/// <summary>
		/// Accepts the file only when the root element is Symbolconfiguration and a Header element
		/// is followed later, in document order, by a NodeList element. Any other layout yields
		/// Unknown. Because ReadToFollowing only moves forward, a NodeList that appears only before
		/// the Header is not found.
		/// </summary>
		private static SourceValidateConnectionStatus OnValidateConnection(Stream FromStream, IConnectionTo TheConnection)
		{
			SourceValidateConnectionStatus result = SourceValidateConnectionStatus.Unknown;
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			// CloseInput makes the reader close the stream that was passed in; ValidateConnection
			// also closes it in its finally block.
			xmlReaderSettings.CloseInput = true;
			xmlReaderSettings.IgnoreComments = true;
			xmlReaderSettings.IgnoreProcessingInstructions = true;
			XmlReader xmlReader = XmlReader.Create(FromStream, xmlReaderSettings);
			if (xmlReader.IsStartElement() && xmlReader.Name == "Symbolconfiguration")
			{
				bool hasHeader = xmlReader.ReadToFollowing("Header");
				bool hasNodeList = xmlReader.ReadToFollowing("NodeList");
				if (hasHeader && hasNodeList)
				{
					result = SourceValidateConnectionStatus.WellFormatted;
				}
			}
			xmlReader.Close();
			xmlReader = null;
			return result;
		}

		public IConnectionTo CreatesNewConnection(SymbolsFormatAccess WhisedAccess)
		{
			return new PacDrive3FileConnection(WhisedAccess);
		}

		protected abstract bool UpdateLinkInformation(object TheSourceDocumant);

		protected abstract bool UpdateDataTypes(object SourceContent);

		protected abstract bool UpdateSymbols(object SourceContent);

		protected abstract bool CollectFutureSymbols(object TheSourceDocumant);

		protected abstract bool LoadSourceSymbols(object SourceContent);

		protected abstract bool LoadSourceDataTypes(object SourceContent);

		protected abstract bool CollectSourceDataTypes(object SourceContent);

		protected abstract bool OnFillLinkInformationInfoFromSource(object SourceContent);

		protected abstract bool OnPublish(Stream DestinationContent);

		/// <summary>
		/// Walks the data-type tree depth first. Every item that is not a DataTypeBase is cast to
		/// DataTypesGroup and descended into, and only leaf data types are recorded, keyed by ID. A
		/// duplicate ID makes Dictionary.Add throw, which ends the walk and reaches the exception
		/// handling of the calling Update.
		/// </summary>
		private void CollectExistingDataTypes(DataTypeList TheList, DataTypesGroup TheOwner)
		{
			foreach (DataTypeListItem item in TheList)
			{
				DataTypeBase dataTypeBase = item as DataTypeBase;
				if (dataTypeBase == null)
				{
					DataTypesGroup dataTypesGroup = (DataTypesGroup)item;
					CollectExistingDataTypes(dataTypesGroup.DataTypes, dataTypesGroup);
				}
				else
				{
					string id = item.ID;
					ExistingDataType value = new ExistingDataType
					{
						TheDataType = dataTypeBase
					};
					_ExistingDataTypes.Add(id, value);
				}
			}
		}

		/// <summary>
		/// Unlike the data-type walk, groups are recorded too, under their full name, after their
		/// children. Any exception for an item, such as one from a duplicate full name, is
		/// swallowed: the first entry with that name is kept and the walk continues.
		/// </summary>
		private void CollectExistingSymbols(SymbolList TheList, SymbolsGroup TheOwner)
		{
			foreach (SymbolsListItem item in TheList)
			{
				Symbol symbol = item as Symbol;
				try
				{
					if (symbol == null)
					{
						SymbolsGroup symbolsGroup = (SymbolsGroup)item;
						ExistingSymbol existingGroup = new ExistingSymbol
						{
							TheSymbol = item
						};
						CollectExistingSymbols(symbolsGroup.Symbols, symbolsGroup);
						_ExistingSymbols.Add(item.FullName, existingGroup);
						continue;
					}
					string fullName = item.FullName;
					ExistingSymbol existingSymbol = new ExistingSymbol
					{
						TheSymbol = symbol
					};
					_ExistingSymbols.Add(fullName, existingSymbol);
				}
				catch
				{
				}
			}
		}

		public SymbolsContainerIdentifierList GetSymbolsContainerInformation()
		{
			// Refills the container list through OnCollectSymbolsContainer only while _FileOpenned
			// is false; otherwise it returns the list already held.
			if (!_FileOpenned)
			{
				OnCollectSymbolsContainer();
			}
			return _ContainerInformation;
		}

		public void Close()
		{
			// The derived cleanup runs before the connection is disconnected.
			OnClose();
			if (_ConnectionInfo != null)
			{
				_ConnectionInfo.Disconnect();
			}
			_FileOpenned = false;
		}

		public void Dispose()
		{
			// OnDispose runs first, so derived classes can still reach the connection and the link
			// before they are released.
			OnDispose();
			if (_ContainerInformation != null)
			{
				_ContainerInformation.Clear();
			}
			_ContainerInformation = null;
			_Language = null;
			OnError = null;
			OnSourceModified = null;
			OnRequestVirtualLinkCreation = null;
			if (_ConnectionInfo != null)
			{
				_ConnectionInfo.Dispose();
			}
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

		/// <summary>
		/// Returns BadProduct when the caller's public key differs from _ExpectedSignatureKey or
		/// when the source file cannot be opened and parsed.
		/// </summary>
		public SubscribeResult Read()
		{
			byte[] publicKey = Assembly.GetCallingAssembly().GetName().GetPublicKey();
			if (!publicKey.SequenceEqual(_ExpectedSignatureKey))
			{
				return SubscribeResult.BadProduct;
			}
			GetModuleSettings();
			if (!OpenModuleNameDocument(out object TheSourceDocument, _ConnectionInfo.IdentifierName))
			{
				return SubscribeResult.BadProduct;
			}
			SubscribeResult result = SubscribeResult.BadProduct;
			bool succeeded = true;
			try
			{
				_ConnectionInfo.ConnectionEstablished();
				_StopReadOnError = false;
				_DataTypesToProcess = new Dictionary<string, SourceDataTypeElement>();
				// Chaining the steps with &= does not short-circuit, so all five hooks run in this
				// order even after one returns false, and the result is Success only if all five
				// return true. For example, if CollectSourceDataTypes returns false, the later
				// hooks still run but Read returns BadProduct.
				succeeded &= OnFillLinkInformationInfoFromSource(TheSourceDocument);
				succeeded &= CollectSourceDataTypes(TheSourceDocument);
				succeeded &= LoadSourceDataTypes(TheSourceDocument);
				succeeded &= CollectSourceSymbolsToBeLoaded(TheSourceDocument);
				succeeded &= LoadSourceSymbols(TheSourceDocument);
				_DataTypesToProcess.Clear();
				_DataTypesToProcess = null;
				if (succeeded)
				{
					result = SubscribeResult.Success;
				}
			}
			catch (UserCodeException)
			{
				// An exception that is already a UserCodeException is reported through OnError and
				// rethrown unchanged.
				RaiseError(ErrorCodes.ApplicationException, "Exception in Application : Read not completed");
				throw;
			}
			catch (Exception ex)
			{
				// Exceptions thrown outside this assembly, the core library, the format's
				// assemblies and the engine are treated as application code and wrapped; only the
				// remaining ones become a data syntax error with a BadProduct result.
				if (!IsInternalException(ex) && !IsEngineException(ex))
				{
					throw new UserCodeException(ex);
				}
				string message = _ModuleName + " Format : invalid data";
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, message);
				OnError(this, ErrorCodes.ModuleDataError, message);
				return SubscribeResult.BadProduct;
			}
			finally
			{
				// The parsed document is handed back to the derived class even when a hook throws.
				OnCloseModuleNameDocument(TheSourceDocument);
			}
			return result;
		}

		public PublishResult Publish()
		{
			// Uses the link's own connection as the destination.
			return Publish(_AssociatedLinkFormat, _AssociatedLink.Connection);
		}

		public PublishResult Publish(IConnectionTo WithConnection)
		{
			return Publish(_AssociatedLinkFormat, WithConnection);
		}

		public PublishResult Publish(LinkFormat WithLinkFormat, IConnectionTo WithConnection)
		{
			byte[] publicKey = Assembly.GetCallingAssembly().GetName().GetPublicKey();
			if (!publicKey.SequenceEqual(_ExpectedSignatureKey))
			{
				return PublishResult.BadProduct;
			}
			bool published = false;
			Stream stream = null;
			// Only file connections can be published; any other type is logged and yields
			// BadProduct without touching the disk.
			SimpleFileConnection simpleFileConnection = WithConnection as SimpleFileConnection;
			if (simpleFileConnection == null)
			{
				string message = "Bad Connection for " + WithConnection.IdentifierName;
				LogHelper.Error(message);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModuleInternalError, message);
				return PublishResult.BadProduct;
			}
			try
			{
				// An existing file is opened with Truncate so its content is replaced, and a
				// missing file is created. FileShare.None keeps other openers out while the file
				// is written.
				FileMode fileMode = FileMode.Create;
				if (File.Exists(simpleFileConnection.IdentifierName))
				{
					fileMode = FileMode.Truncate;
				}
				stream = new FileStream(simpleFileConnection.IdentifierName, fileMode, FileAccess.Write, FileShare.None);
				// Settings are reloaded before each publish, so OnPublish sees the current module
				// parameters.
				GetModuleSettings();
				published = OnPublish(stream);
				if (published)
				{
					// Modified flags are reset only after OnPublish reports success, so a failed
					// publish leaves the link marked as modified.
					_AssociatedLink.ResetAllModifiedFlag();
				}
			}
			catch (IOException ex)
			{
				// IO errors, access denials and invalid paths are reported as publish errors and
				// recorded on the connection; the method then returns BadProduct because published
				// stays false.
				string message = "IO Error in the Publish process";
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModulePublishError, message);
				simpleFileConnection.ConnectionError();
			}
			catch (UnauthorizedAccessException ex)
			{
				simpleFileConnection.SourceAccessDenied();
				string message = "Access denied while Publishing for " + simpleFileConnection.IdentifierName;
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModulePublishError, message);
			}
			catch (NotSupportedException ex)
			{
				simpleFileConnection.SourceAccessDenied();
				string message = "Bad Connection / Invalid path for Publishing " + simpleFileConnection.IdentifierName;
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModulePublishError, message);
			}
			catch (UserCodeException)
			{
				RaiseError(ErrorCodes.ApplicationException, "Exception in Application : Update not completed");
				throw;
			}
			catch (Exception ex)
			{
				if (!IsInternalException(ex) && !IsEngineException(ex))
				{
					throw new UserCodeException(ex);
				}
				string message = "Error in the Publish process for " + simpleFileConnection.IdentifierName;
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModulePublishError, message);
				simpleFileConnection.ConnectionError();
			}
			finally
			{
				if (stream != null)
				{
					// The stream is closed whatever the outcome, so OnPublish must not keep a
					// reference to it.
					stream.Close();
				}
			}
			if (published)
			{
				return PublishResult.Success;
			}
			return PublishResult.BadProduct;
		}

		internal virtual void GetLocalisationSettings()
		{
		}

		internal virtual string GetLabel(string ParameterName)
		{
			// The base returns an empty string for every parameter name.
			return "";
		}

		public bool Update()
		{
			// Returns false when the caller's public key differs from the stored key or when the
			// file cannot be opened; otherwise it returns the outcome of UpdateContent.
			byte[] publicKey = Assembly.GetCallingAssembly().GetName().GetPublicKey();
			if (!publicKey.SequenceEqual(_ExpectedSignatureKey))
			{
				return false;
			}
			bool updated = false;
			GetModuleSettings();
			if (!OpenModuleNameDocument(out object TheSourceDocument, _ConnectionInfo.IdentifierName))
			{
				return false;
			}
			try
			{
				_ConnectionInfo.ConnectionEstablished();
				updated = UpdateContent(TheSourceDocument);
			}
			catch (UserCodeException)
			{
				// Unlike Read, this also records the failure on the link as a ModuleException data
				// error before rethrowing.
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ModuleException, "Exception in Application : Update not completed");
				RaiseError(ErrorCodes.ApplicationException, "Exception in Application : Update not completed");
				throw;
			}
			catch (Exception ex)
			{
				if (!IsInternalException(ex) && !IsEngineException(ex))
				{
					throw new UserCodeException(ex);
				}
				string message = _ModuleName + " Format : invalid data";
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, message);
				OnError(this, ErrorCodes.ModuleDataError, message);
				updated = false;
			}
			finally
			{
				OnCloseModuleNameDocument(TheSourceDocument);
			}
			return updated;
		}

		/// <summary>
		/// Runs the same steps as Update without the public key check, and reads from the
		/// connection's IdentifierName.
		/// </summary>
		public bool UpdateWithCachedFile(string FileName)
		{
			bool updated = false;
			GetModuleSettings();
			if (!OpenModuleNameDocument(out object TheSourceDocument, _ConnectionInfo.IdentifierName))
			{
				return false;
			}
			try
			{
				_ConnectionInfo.ConnectionEstablished();
				updated = UpdateContent(TheSourceDocument);
			}
			catch (UserCodeException)
			{
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ModuleException, "Exception in Application : Update not completed");
				RaiseError(ErrorCodes.ApplicationException, "Exception in Application : Update not completed");
				throw;
			}
			catch (Exception ex)
			{
				if (!IsInternalException(ex) && !IsEngineException(ex))
				{
					throw new UserCodeException(ex);
				}
				string message = _ModuleName + " Format : invalid data";
				LogHelper.Error(message, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, message);
				OnError(this, ErrorCodes.ModuleDataError, message);
				updated = false;
			}
			finally
			{
				OnCloseModuleNameDocument(TheSourceDocument);
			}
			return updated;
		}

		public event ModuleStateEventHandler OnSourceModified;

		public event ModuleWriteModeOnLinkHandler OnRequestWriteAccess;

		public event LinkSateFromModuleHandler OnRequestStateSetFromModule;

		public event ModuleErrorHandler OnError;

		public event QueryLinkCreationEventHander OnRequestVirtualLinkCreation;

		protected void RaiseError(ErrorCodes TheError, string Info)
		{
			OnError(this, TheError, Info);
		}

		protected virtual void OnCollectSymbolsContainer()
		{
		}

		protected virtual void OnGetSpecificModulesettings(XmlDocument TheSettings)
		{
		}

		/// <summary>
		/// The base default accepts every source and collects nothing extra.
		/// </summary>
		protected virtual bool CollectSourceSymbolsToBeLoaded(object SourceContent)
		{
			return true;
		}

		protected virtual bool AfterCleanningSymbols()
		{
			return true;
		}

		protected void ManageReadInteruptedOnReadError(string ErrorMessage, ErrorCodes TheErrorCode, DataExchangeErrorCode TheErrorInformation)
		{
			// Prefixes the log entry with the connection's identifier, for example
			// "symbols.xml->message", while the link and OnError get the bare message.
			LogHelper.Error(_ConnectionInfo.IdentifierName + "->" + ErrorMessage);
			_AssociatedLink.AddDataErrorInfo(TheErrorInformation, ErrorMessage);
			RaiseError(TheErrorCode, ErrorMessage);
		}

		/// <summary>
		/// Decides by the module of the method that threw. It returns true for "mscorlib.dll", for
		/// "&lt;In Memory Module&gt;" and for this assembly's own module. For any other module it
		/// returns true only if the link format recognizes that name as one of its assemblies, and
		/// false when no format is set.
		/// </summary>
		protected bool IsInternalException(Exception TheException)
		{
			bool isFormatAssembly = false;
			string name = TheException.TargetSite.Module.Name;
			string ownModuleName = Assembly.GetExecutingAssembly().ManifestModule.Name;
			if (_AssociatedLinkFormat != null)
			{
				isFormatAssembly = _AssociatedLinkFormat.IsAssemblyIsThisFormat(name);
			}
			if (name != "mscorlib.dll" && name != "<In Memory Module>" && name != ownModuleName)
			{
				return isFormatAssembly;
			}
			return true;
		}

		protected bool IsEngineException(Exception TheException)
		{
			string name = TheException.TargetSite.Module.Name;
			// True only when the throwing method lives in the engine's module.
			return name == "SymbolSharingEngine.dll";
		}

		/// <summary>
		/// Attached to the connection's OnValidateQuery. A missing file or a connection that is not
		/// a file connection gives Void. A SecurityException gives NotSupportExtension, an
		/// IOException gives EmptyFile and any other exception gives Unknown. Otherwise the result
		/// of the content check is returned.
		/// </summary>
		private SourceValidateConnectionStatus ValidateConnection(IConnectionTo TheConnection)
		{
			SimpleFileConnection simpleFileConnection = TheConnection as SimpleFileConnection;
			SourceValidateConnectionStatus result = SourceValidateConnectionStatus.Void;
			if (simpleFileConnection != null && simpleFileConnection.Exist())
			{
				Stream stream = null;
				try
				{
					// ReadWrite sharing lets validation read a file that another process has open
					// for writing.
					stream = new FileStream(simpleFileConnection.IdentifierName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					result = OnValidateConnection(stream, TheConnection);
					return result;
				}
				catch (SecurityException)
				{
					result = SourceValidateConnectionStatus.NotSupportExtension;
					return result;
				}
				catch (IOException)
				{
					result = SourceValidateConnectionStatus.EmptyFile;
					return result;
				}
				catch (Exception)
				{
					result = SourceValidateConnectionStatus.Unknown;
					return result;
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
					}
				}
			}
			return result;
		}

		private bool OpenModuleNameDocument(out object TheDoc, string FileName)
		{
			bool result = false;
			TheDoc = null;
			// A missing source marks the connection as access denied, and nothing is opened.
			if (!_ConnectionInfo.Exist())
			{
				_ConnectionInfo.SourceAccessDenied();
				return false;
			}
			// The last write time is recorded on the link before the file is opened, even if
			// opening fails afterwards.
			_AssociatedLink.SourceFileDate = File.GetLastWriteTime(FileName);
			Stream stream = null;
			try
			{
				stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				if (OnOpenModuleNameDocument(stream, out TheDoc))
				{
					result = true;
					_ConnectionInfo.ConnectionEstablished();
					return result;
				}
				// A failed parse marks the connection as in error, unless its status is already
				// AccessDenied, so that state is not overwritten.
				if (_ConnectionInfo.Status != ConnectionStatus.AccessDenied)
				{
					_ConnectionInfo.ConnectionError();
				}
				return result;
			}
			catch (IOException ex)
			{
				string message = "IO error wile reading the file";
				LogHelper.Error(message + " " + FileName, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModuleDataError, message);
				_ConnectionInfo.ConnectionError();
				return result;
			}
			catch (UnauthorizedAccessException ex)
			{
				_ConnectionInfo.SourceAccessDenied();
				string message = "Access denied while reading the file";
				LogHelper.Error(message + " " + FileName, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModuleDataError, message + " " + FileName);
				return result;
			}
			catch (NotSupportedException ex)
			{
				string message = "Bad Connection / Invalid path";
				LogHelper.Error(message + " for " + FileName, ex);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, message);
				OnError(this, ErrorCodes.ModuleDataError, message + " for " + FileName);
				_ConnectionInfo.ConnectionError();
				result = false;
				return result;
			}
			catch (Exception)
			{
				// Any other failure is reported as a syntax error rather than an access error, and
				// is not logged.
				string message = "Could not correctly load the file";
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, message);
				OnError(this, ErrorCodes.ModuleDataError, message);
				_ConnectionInfo.ConnectionError();
				return result;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
					stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Parses the module parameters with XmlResolver set to null, so external resources are not
		/// resolved. CreatesGroups becomes true only for a Value of exactly "true" and false for
		/// any other value; a missing element or attribute leaves the previous setting.
		/// </summary>
		private void GetModuleSettings()
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.InnerXml = _AssociatedLinkFormat.ModuleParameters;
			XmlNode xmlNode = xmlDocument.DocumentElement["CreatesGroups"];
			if (xmlNode != null)
			{
				XmlAttribute xmlAttribute = xmlNode.Attributes["Value"];
				if (xmlAttribute != null)
				{
					_CreatesGroups = (xmlAttribute.Value == "true");
				}
			}
			xmlNode = xmlDocument.DocumentElement["ChangeResolution"];
			if (xmlNode != null)
			{
				XmlAttribute xmlAttribute = xmlNode.Attributes["Mode"];
				// Modes are compared exactly, so an unrecognized value such as "symbolNameDriven"
				// leaves _ResolutionDrivenType as it was.
				if (xmlAttribute.Value == "SymbolNameDriven")
				{
					_ResolutionDrivenType = ResolutionDrivenType.NameDriven;
				}
				if (xmlAttribute.Value == "SymbolAddressDriven")
				{
					_ResolutionDrivenType = ResolutionDrivenType.AddressDriven;
				}
				if (xmlAttribute.Value == "SymbolIDDriven")
				{
					_ResolutionDrivenType = ResolutionDrivenType.IdDriven;
				}
			}
			else
			{
				_ResolutionDrivenType = ResolutionDrivenType.NotSupported;
			}
			// The derived class receives the same parsed document for its own parameters after the
			// common ones have been read.
			OnGetSpecificModulesettings(xmlDocument);
		}

		private bool UpdateContent(object TheSourceDocument)
		{
			bool result = false;
			_IsInUpdate = true;
			_StopReadOnError = false;
			_ExistingDataTypes = new Dictionary<string, ExistingDataType>();
			_DataTypesToProcess = new Dictionary<string, SourceDataTypeElement>();
			_ExistingSymbols = new Dictionary<string, ExistingSymbol>();
			_FutureSymbols = new Dictionary<string, FutureSymbol>();
			// Existing items are recorded before any source data is processed, so the update hooks
			// can mark the entries they match and the clean-up steps below can dispose the rest.
			CollectExistingDataTypes(_ListOfDataTypes, null);
			CollectExistingSymbols(_ListOfSymbols, null);
			try
			{
				if (CollectSourceDataTypes(TheSourceDocument))
				{
					// The return value of UpdateLinkInformation does not affect the outcome.
					UpdateLinkInformation(TheSourceDocument);
					if (UpdateDataTypes(TheSourceDocument) && CollectFutureSymbols(TheSourceDocument))
					{
						// Symbols are updated only when the data types were updated and the future
						// symbols collected; the result is true only if both UpdateSymbols and
						// AfterCleanningSymbols return true.
						result = UpdateSymbols(TheSourceDocument);
						CleanRemainingSymbols();
						result &= AfterCleanningSymbols();
					}
					// Unmarked data types are disposed whenever source data types were collected,
					// even if the data-type or symbol update returned false.
					CleanRemainingDataTypes();
				}
			}
			catch (UserCodeException)
			{
				RaiseError(ErrorCodes.ApplicationException, "Exception in Application : Update not completed");
				throw;
			}
			catch (Exception ex)
			{
				if (!IsInternalException(ex) && !IsEngineException(ex))
				{
					throw new UserCodeException(ex);
				}
				// For an internal error, a syntax error is recorded only when the link has no data
				// errors yet, so an earlier, more specific error from a hook is kept; the result
				// stays false.
				if (_AssociatedLink.DataErrors.Count == 0)
				{
					LogHelper.Error(ex.Message + " at " + ex.StackTrace, ex);
					_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DataSyntaxError, ex.Source);
				}
			}
			finally
			{
				// The temporary dictionaries are released on every path, so none of them carries
				// over into the next Read or update.
				_IsInUpdate = false;
				_FutureSymbols.Clear();
				_FutureSymbols = null;
				_ExistingSymbols.Clear();
				_ExistingSymbols = null;
				_DataTypesToProcess.Clear();
				_DataTypesToProcess = null;
				_ExistingDataTypes.Clear();
				_ExistingDataTypes = null;
			}
			return result;
		}

		private void CleanRemainingDataTypes()
		{
			// Disposes each existing data type whose HasBeenUpdated flag is still false, that is,
			// each one the update steps did not mark.
			foreach (ExistingDataType value in _ExistingDataTypes.Values)
			{
				if (!value.HasBeenUpdated)
				{
					value.TheDataType.Dispose();
				}
			}
		}

		private void CleanRemainingSymbols()
		{
			// Disposes each unmarked existing symbol in the same way, groups included, since
			// groups were recorded as well.
			foreach (ExistingSymbol value in _ExistingSymbols.Values)
			{
				if (!value.HasBeenUpdated)
				{
					value.TheSymbol.Dispose();
				}
			}
		}
	}
}
