/*
 * Implements a publish-only module that attaches to a symbols link, opens a DisplayOutput window
 * and writes a text line for each change it sees on the link's symbols, data types, groups and
 * structure fields. Setting AssociatedLink drives the flow: AttachToLink creates the window and
 * hooks the root lists, and each list-added handler hooks the new item and, for groups, structures
 * and function blocks, their child lists, while the removing handlers undo the same hooks. Only
 * publishing is accepted on the connection side: the subscribing validator throws, Read and Update
 * report failure, and Publish first compares the caller's public key with _ExpectedSignatureKey.
 * Most handlers share _DisplayOutputForm and _AssociatedLink, so they assume a link is attached,
 * and the symbol handlers also read _AutoSignature, which the connection's AutoSetSignature
 * parameter switches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using JaldeMex.SymbolSharing.TextEventPublisher;

namespace JaldeMex.SymbolSharing.TextEventPublisher
{
	/// <summary>
	/// Module hosted by the framework through IModuleExtension; its lifetime runs from
	/// construction, through Initialize and the AssociatedLink and ConnectionInfo setters, to Close
	/// or Dispose.
	/// </summary>
	public class Module : IModuleExtension, IDisposable
	{
		
		[CLSCompliant( false )]
		protected string						_Language;
		[CLSCompliant( false )]
		protected bool							_NeedAllIntermediateVersions	= true;
		[CLSCompliant( false )]
		protected bool							_FileOpenned;
		[CLSCompliant( false )]
		protected LinkFormat					_AssociatedLinkFormat;
		[CLSCompliant( false )]
		protected ConnectionBase				_ConnectionInfo;
		
		[CLSCompliant( false )]
		protected IInternalSymbolsLink			_AssociatedLink;
		[CLSCompliant( false )]
		protected SymbolsContainerIdentifierList _ContainerInformation;
		[CLSCompliant( false )]
		protected SymbolList					_ListOfSymbols;
		[CLSCompliant( false )]
		protected DataTypeList					_ListOfDataTypes;
		
		
#region Local properties
		
		/// <summary>
		/// Window that receives every log line. It is created in AttachToLink and closed and
		/// disposed in DetachFromLink, Close and Dispose; most handlers dereference it without a
		/// null check, so they may only run while a link is attached.
		/// </summary>
		private DisplayOutput					_DisplayOutputForm;
		/// <summary>
		/// When true, the symbol property handlers overwrite the symbol's Signature with the item's
		/// hash code before logging. It changes only through TheConnection_OnConfigurationChanged.
		/// </summary>
		private			bool					_AutoSignature = false;
		
		
#endregion

#region Interface Implementation

		/// <summary>
		/// Constructor. 
		/// Each module must manage the constructor 
		/// </summary>
		public Module()
		{
			// The container list exists from construction, so GetSymbolsContainerInformation never
			// returns null even before a link is attached.
			_ContainerInformation = new SymbolsContainerIdentifierList();
		}

		/// <summary>
		/// must be done when the module is loaded by the framework.
		/// </summary>
		/// <param name="WithAssociatedLinkFormat">LinkFormat of the Link in which module is loaded</param>
		public void Initialize( LinkFormat WithAssociatedLinkFormat )
		{
			// The comparison only skips assigning a format that is already stored; the end state
			// is the same as a plain assignment.
			if( _AssociatedLinkFormat != WithAssociatedLinkFormat )
			{
				_AssociatedLinkFormat = WithAssociatedLinkFormat;
			}
		}

		/// <summary>
		/// To create new connection.
		/// </summary>
		/// <param name="WhishedAccess"> SymbolsFormatAccess</param>
		/// <returns>New Connection</returns>
		public IConnectionTo CreatesNewConnection( SymbolsFormatAccess WhishedAccess )
		{

            // The requested access is handed straight to the new file connection; no parameters
            // are set here.
            return new TextEventPublisherFileConnection(WhishedAccess);

		}

		/// <summary>
		/// To create new connection based on another one.
		/// </summary>
		/// <param name="BasedOnThisConnection"></param>
		/// <returns>New Connection</returns>
		public IConnectionTo CreatesNewConnection( IConnectionTo BasedOnThisConnection )
		{

            // Only connections of this module's own type can serve as a template, because their
            // parameter set is known to match.
            if (!(BasedOnThisConnection is TextEventPublisherFileConnection))
            {
                throw new InvalidOperationException("Connection is not an TextEventPublisherFileConnection ");
            }
            TextEventPublisherFileConnection theConnection =
                     new TextEventPublisherFileConnection(BasedOnThisConnection.Direction);
            foreach (ConnectionParameter aParameter in BasedOnThisConnection.Parameters)
            {
                // Values are copied by parameter name through the new connection's indexer, so
                // this assumes the new connection already holds a parameter under every name the
                // template carries.
                theConnection.Parameters[aParameter.Name].Value = aParameter.Value;
            }
            return theConnection;
		}

		/// <summary>
		/// Property of the associated Link.
		/// </summary>
		/// <value>IInternalSymbolsLink</value>
		public IInternalSymbolsLink AssociatedLink
		{
			get
			{
				return _AssociatedLink;
			}
			set
			{
				// The old link is detached first, which also closes the display window, so events
				// from the previous link stop reaching this module before the new one is hooked.
				if( _AssociatedLink != null )
				{
					DetachFromLink();
				}

				_AssociatedLink = value;

				// Assigning null leaves the module detached with no window; only a non-null link
				// triggers AttachToLink.
				if( _AssociatedLink != null )
				{
					AttachToLink();
					// Set after AttachToLink, so the link enforces unique symbol and data type
					// names from then on.
					_AssociatedLink.EnsureUniqueSymbolNames = true;
					_AssociatedLink.EnsureUniqueDataTypeNames = true;
				}
			}
		}

		/// <summary>
		/// Property of the associated connection.
		/// </summary>
		/// <value>IConnectionTo</value>
		public IConnectionTo ConnectionInfo
		{
			get
			{
				return _ConnectionInfo;
			}
			set
			{
				// Assigning null unhooks the three validation and configuration handlers from the
				// current connection and then forgets it.
				if( value == null )
				{
					if( _ConnectionInfo != null )
					{
						_ConnectionInfo.OnSubscribingValidateQuery -= ValidateSubscriberConnection;
						_ConnectionInfo.OnPublishingValidateQuery -= ValidatePublisherConnection;
						_ConnectionInfo.OnConfigurationChanged -= TheConnection_OnConfigurationChanged;
					}
					_ConnectionInfo = null;
				}
				else
				{
					// Any IConnectionTo that is not a ConnectionBase is rejected, because the
					// events hooked below exist only on ConnectionBase.
					ConnectionBase theConnection = value as ConnectionBase;

					if( theConnection != null )
					{
						// The three validation and configuration handlers are removed from the
						// previous connection before the new one takes its place.
						if( _ConnectionInfo != null )
						{
							_ConnectionInfo.OnSubscribingValidateQuery -= ValidateSubscriberConnection;
							_ConnectionInfo.OnPublishingValidateQuery -= ValidatePublisherConnection;
							_ConnectionInfo.OnConfigurationChanged -= TheConnection_OnConfigurationChanged;
						}
						_ConnectionInfo = theConnection;
						_ConnectionInfo.OnStatusChange += WhenConnectionStatusChange;
						// Configuration changes are routed to
						// TheConnection_OnConfigurationChanged, which is how the AutoSetSignature
						// parameter reaches _AutoSignature.
						theConnection.OnConfigurationChanged += TheConnection_OnConfigurationChanged;
						_ConnectionInfo.OnPublishingValidateQuery += ValidatePublisherConnection;
						_ConnectionInfo.OnSubscribingValidateQuery += ValidateSubscriberConnection;


					}
					else
					{
						// On a rejected object the previous connection stays in place and the
						// failure is reported through the OnError event with NonCompatibleLink.
						OnError( this, ErrorCodes.NonCompatibleLink, "Invalid connection object" );
					}
				}
			}
		}
		
		/// <summary>
		/// Property of the associated link format.
		/// </summary>
		/// <value>LinkFormat</value>
		public LinkFormat AssociatedLinkFormat
		{
			get
			{
				return _AssociatedLinkFormat;
			}
		}
		
		/// <summary>
		/// Information about the source structured paths containing the symbols (blocks, tasks, sequences, master blocks) and path to the
		/// most up-to-date source file in case the NeedAllIntermediateVersions property equals false.
		/// </summary>
		public SymbolsContainerIdentifier SourceSymbolContainer { get; set; }
		
		
		
		/// <summary>
		/// List of symbols defined on the link.
		/// </summary>
		/// <value>SymbolList</value>
		public SymbolList ListOfSymbols
		{
			get
			{
				return _ListOfSymbols;
			}
			set
			{
				// Plain storage, not linked to _AssociatedLink.Symbols, which is the list the
				// handlers actually watch.
				_ListOfSymbols = value;
			}
		}

		/// <summary>
		/// List of data types defined on the link.
		/// </summary>
		/// <value>DataTypeList</value>
		public DataTypeList ListOfDataTypes
		{
			get
			{
				return _ListOfDataTypes;
			}
			set
			{
				// Plain storage, not linked to _AssociatedLink.DataTypes, which is the list the
				// handlers actually watch.
				_ListOfDataTypes = value;
			}
		}


		/// <summary>
		/// Indicates whether subscription requires all intermediate version files
		/// </summary>
		/// <example>True or Flase.</example>
		public bool NeedAllIntermediateSourceFiles
		{
			get
			{
				return _NeedAllIntermediateVersions;
			}
		}

		/// <summary>
		/// Indicates whether the module only supports the Dynamic Update model.
		/// </summary>
		public bool IsOnlyDynamicUpdate
		{
			get
			{
				// Always true: the module works only by reacting to live link events.
				return true;
			}
		}

		/// <summary>
		/// Event subscription for module interface implementation only. Module events are not forwarded to the subscribing library.
		/// </summary>
		public event ModuleStateEventHandler		OnSourceModified;
		/// <summary>
		/// Event subscription for module interface implementation only. Module events are not forwarded to the subscribing library.
		/// </summary>
		public event ModuleWriteModeOnLinkHandler	OnRequestWriteAccess;
		/// <summary>
		/// Event subscription for module interface implementation only. Module events are not forwarded to the subscribing library.
		/// </summary>
		public event LinkSateFromModuleHandler		OnRequestStateSetFromModule;
 		/// <summary>
		/// Event subscription for module interface implementation only. Module events are not forwarded to the subscribing library.
		/// </summary>
		public event ModuleErrorHandler				OnError;
		
		/// <summary>
		/// Event subscription for module interface implementation only. Module events are not forwarded to the subscribing library.
		/// </summary>
		public event QueryLinkCreationEventHander	OnRequestVirtualLinkCreation;



		/// <summary>
		/// Deletes all the resources associated with the module before they are evicted from memory.
		/// </summary>
		public void Dispose()
		{

			// Detaching unhooks the link and root lists and closes the window; the block below
			// then skips the window because DetachFromLink set it to null.
			if( _AssociatedLink != null )
				DetachFromLink();
			if( _DisplayOutputForm != null )
			{
				// _CanClose is raised before Close on every teardown path in this class (here,
				// Close and DetachFromLink).
				_DisplayOutputForm._CanClose = true;
				_DisplayOutputForm.Close();
				_DisplayOutputForm.Dispose();
				_DisplayOutputForm = null;
			}
            if (_ConnectionInfo != null)
            {
                // Only the subscribing validator and the configuration handler are removed here
                // before the reference is dropped.
                _ConnectionInfo.OnSubscribingValidateQuery -= ValidateSubscriberConnection;
                _ConnectionInfo.OnConfigurationChanged -= TheConnection_OnConfigurationChanged;
            }
            _ConnectionInfo = null;

		}
		
		/// <summary>
		/// Returns a list of all source structured paths containing symbols for a specific Link. Available for applications processing data from multiple locations, i.e. blocks, tasks and sequences.
		/// </summary>
		/// <returns>SymbolsContainerIdentifierList</returns>
		public SymbolsContainerIdentifierList GetSymbolsContainerInformation( )
		{
            // Returns the list created in the constructor; nothing in this class adds entries to
            // it.
            return _ContainerInformation;

        }

        /// <summary>
        /// Closes the source manager.
        /// </summary>
        public void Close()
		{
			// Same window teardown as Dispose and DetachFromLink, setting _CanClose first and then
			// nulling the field so later teardown calls skip it.
			if( _DisplayOutputForm != null )
			{
				_DisplayOutputForm._CanClose = true;
				_DisplayOutputForm.Close();
				_DisplayOutputForm.Dispose();
				_DisplayOutputForm = null;
			}

            if (_ConnectionInfo != null)
            {
                // The connection is disposed but the field keeps its reference and its handlers,
                // and the link stays attached; Dispose is still needed to release those.
                _ConnectionInfo.Dispose();
            }

        }

        /// <summary>
        /// No-op: events keep reaching the display window whether or not this is called.
        /// </summary>
        public void SuspendEvents()
		{
		}

		/// <summary>
		/// Resumes subscribing. Event processing automatically associated with Module. 
		/// </summary>
		public void ResumeEvents()
		{
		}

		/// <summary>
		/// Unsupported
		/// </summary>
		/// <returns></returns>
		public SubscribeResult Read()
		{
            // Subscribing is not supported, so reading always reports UnknownError.
            return SubscribeResult.UnknownError;
        }

        /// <summary>
        /// Publishes a Link from the operating environment to a specific destination of a different FormatAccess type. 
        /// </summary>
        /// <returns>PublishResult</returns>
        public PublishResult Publish()
        {
			// GetCallingAssembly is the assembly whose code called this method; its public key
			// must match _ExpectedSignatureKey byte for byte and in length, as SequenceEqual
			// checks, or publishing stops with InvalidSignature.
			var isValid = _ExpectedSignatureKey.SequenceEqual(Assembly.GetCallingAssembly().GetName().GetPublicKey());
            if (!isValid)
            {
                return PublishResult.InvalidSignature;
            }

            // Reads the format and connection from the attached link, so a link must be set before
            // calling this overload.
            return Publish(_AssociatedLink.Format, _AssociatedLink.Connection);
        }
        
        /// <summary>
		/// Publishes a Link from the operating environment to a specific destination of a different FormatAccess type.
		/// </summary>
		/// <param name="WithConnection"></param>
		/// <returns>PublishResult</returns>
		public PublishResult Publish( IConnectionTo WithConnection )
		{

			// Same caller key check as the parameterless overload, repeated here because
			// GetCallingAssembly has to run in the method the caller entered directly.
			var isValid = _ExpectedSignatureKey.SequenceEqual(Assembly.GetCallingAssembly().GetName().GetPublicKey());
            if (!isValid)
            {
                return PublishResult.InvalidSignature;
            }

            // Combines the attached link's own format with the caller's connection and forwards to
            // the two-argument overload.
            return Publish(_AssociatedLink.Format, WithConnection);
		}
		
		/// <summary>
		/// Publishes the link in environement's format on the wished new external link destination
		/// </summary>
		/// <param name="WithLinkFormat"></param>
		/// <param name="WithConnection"></param>
		/// <returns>PublishResult</returns>
		public PublishResult Publish( LinkFormat WithLinkFormat, IConnectionTo WithConnection )
		{
			// Once a link is attached this returns Success; the format and connection are not read
			// here.
			PublishResult	ReturnedValue = PublishResult.Success;
			
			// With no attached link this throws InvalidOperationException instead of returning a
			// PublishResult.
			if( _AssociatedLink == null )
			{
				throw new InvalidOperationException( "Link Is Null" );
			}
			
			return ReturnedValue;
		}

        /// <summary>
        /// Unsupported
        /// </summary>
        /// <returns></returns>
        public SubscribeResult Update()
        {
            // Like Read, updating is not supported and always yields UnknownError.
            return SubscribeResult.UnknownError;
        }

        /// <summary>
        /// Unsupported
        /// </summary>
        /// <returns></returns>
        public bool UpdateWithCachedFile(string FileName)
        {
            // Cached-file updates are not supported; the file name is ignored and false is
            // returned.
            return false;
        }


        #endregion

        /// <summary>
        /// To be overriden in sub classes.
        /// This method is called to allow derivied modules to set the module specific settings to be saved in the TheSettings output parameters.
        /// </summary>
        /// <param name="TheSettings">XML representation of the settings defined for the Module.</param>
        protected virtual void		OnGetSpecificModulesettings( XmlDocument TheSettings )
		{
		}

		

		/// <summary>
		/// Hooked to OnSubscribingValidateQuery; any attempt to validate a subscribing connection
		/// ends in InvalidOperationException.
		/// </summary>
		private static SourceValidateConnectionStatus ValidateSubscriberConnection( IConnectionTo TheConnection )
		{
			throw new InvalidOperationException( "TextEventPublisher do not supports Subscribing" );
		}

		/// <summary>
		/// Every publishing connection is accepted with OK; no parameter is inspected.
		/// </summary>
		private static SourceValidateConnectionStatus ValidatePublisherConnection( IConnectionTo TheConnection )
		{
			return SourceValidateConnectionStatus.OK;
		}

		private void							GetModuleSettings( )
		{
			// A fresh, empty document is built on each call and handed to the virtual hook; the
			// filled document is not stored or returned.
			var TheSettings = new XmlDocument( );
			OnGetSpecificModulesettings( TheSettings );
		}

		private void							TheConnection_OnConfigurationChanged( ConnectionParameter Sender )
		{
			// Only the AutoSetSignature parameter matters, and the match is exact and case
			// sensitive: "true" switches auto signatures on, while any other text such as "True"
			// or "1" switches them off.
			if( Sender.Name == "AutoSetSignature" )
				_AutoSignature = Sender.Value == "true";
		}
		
		void								AttachToLink()
		{
			// The window is created and shown before anything is written to it, and the handlers
			// called below rely on it existing.
			if( _DisplayOutputForm == null )
			{
				_DisplayOutputForm = new DisplayOutput();
				_DisplayOutputForm.Show();
			}
			// Items already on the link are only counted here; they are not walked, so only items
			// added after attachment get per-item handlers.
			if( _AssociatedLink.DataTypes.Count > 0 )
				_DisplayOutputForm.AddToDisplay(string.Concat(_AssociatedLink.DataTypes.Count, " DataType Elements in Root"));
			if( _AssociatedLink.Symbols.Count > 0 )
				_DisplayOutputForm.AddToDisplay(string.Concat(_AssociatedLink.Symbols.Count, " Symbol Elements in Root"));

			// Called directly with null arguments to fill the name and status labels once; both
			// handlers read _AssociatedLink rather than their arguments.
			AssociatedLinkNameChanged( null, null );
			WhenAssociatedLink_OnSymbolsLinkSourceApplicativeStatusChanged( null, null );
			// Root list hooks: additions and removals at the top level flow into the list
			// handlers, which hook each new item and, for groups, that group's own list.
			_AssociatedLink.OnSymbolsLinkSourceApplicativeStatusChanged += WhenAssociatedLink_OnSymbolsLinkSourceApplicativeStatusChanged;
			_AssociatedLink.DataTypes.OnElementAdded += DataTypeList_OnElementAdded;
			_AssociatedLink.DataTypes.OnElementRemoving += DataTypeList_OnElementRemoving;
			_AssociatedLink.Symbols.OnElementAdded += SymbolList_OnElementAdded;
			_AssociatedLink.Symbols.OnElementRemoving += SymbolList_OnElementRemoving;
			_AssociatedLink.OnNameChanged += AssociatedLinkNameChanged;
			_AssociatedLink.OnLinkInformationChanged += AssociatedLinkLinkInformationChanged;
			// Called once after subscribing so the manufacturer label is filled without waiting
			// for the first information change.
			AssociatedLinkLinkInformationChanged( null, null );
		}
		
		void								DetachFromLink()
		{
			// Only the link events and the root lists are unsubscribed here; handlers on groups,
			// symbols and data types stay attached to those items.
			_AssociatedLink.OnSymbolsLinkSourceApplicativeStatusChanged -= WhenAssociatedLink_OnSymbolsLinkSourceApplicativeStatusChanged;
			_AssociatedLink.OnNameChanged -= AssociatedLinkNameChanged;
			_AssociatedLink.OnLinkInformationChanged -= AssociatedLinkLinkInformationChanged;
			_AssociatedLink.DataTypes.OnElementAdded -= DataTypeList_OnElementAdded;
			_AssociatedLink.DataTypes.OnElementRemoving -= DataTypeList_OnElementRemoving;
			_AssociatedLink.Symbols.OnElementAdded -= SymbolList_OnElementAdded;
			_AssociatedLink.Symbols.OnElementRemoving -= SymbolList_OnElementRemoving;
			
			// Detaching also ends the display, so reattaching to a link creates a new window.
			if(_DisplayOutputForm != null)
			{
				_DisplayOutputForm._CanClose=true;
				_DisplayOutputForm.Close();
				_DisplayOutputForm.Dispose();
				_DisplayOutputForm=null;
			}

		}
		
		void 								AssociatedLinkLinkInformationChanged( object Obj, ISymbolsLink LinkInfo )
		{
			// Unlike the other label handlers, this one checks for a window, so it is harmless
			// once detached; the label shows manufacturer and engineering tool separated by one
			// space.
			if(_DisplayOutputForm!=null)
				_DisplayOutputForm.UIManufacturer.Text = _AssociatedLink.Manufacturer + " " + _AssociatedLink.EngineeringTool;
		}
		
		void								AssociatedLinkNameChanged( object Obj, ISymbolsLink LinkInfo )
		{
			// Shows, for example, "Link Name: Line1 -- 42" for a link named Line1 with applicative
			// ID 42.
			_DisplayOutputForm.UILinkName.Text = "Link Name: " + _AssociatedLink.Name + " -- " + _AssociatedLink.ApplicativeID;
		}
		
		/// <summary>
		/// Hooked to the connection's status changes but does nothing with them.
		/// </summary>
		void 								WhenConnectionStatusChange( IConnectionTo TheConnection )
		{
		}
		
		
		void 								WhenAssociatedLink_OnSymbolsLinkSourceApplicativeStatusChanged( object Obj, ISymbolsLink LinkInfo )
		{
			// The status enum is shown through its ToString name after the fixed prefix.
			_DisplayOutputForm.UILInkSourceStatus.Text = "Source Applicative Status: " + _AssociatedLink.SymbolsLinkSourceApplicativeStatus.ToString();
		}

		#region Symbols Element Modification Management
		
		void	SymbolList_OnElementRemoving( SymbolList TheList, IItemCommonProperties Element )
		{

			// Groups are handled and returned early; every other element is treated as a Symbol
			// below.
			if(Element is SymbolsGroup)
			{
				SymbolsGroup realElement = Element as SymbolsGroup;
				// OwnerIsChanging is true when an item is only moving between owners, so moves do
				// not produce a "Removed" line, matching the "Added" side that skips them too.
				if(!Element.OwnerIsChanging)
					_DisplayOutputForm.AddToDisplay(Element.ID + " SymbolsGroup Removed (" + Element.FullName +")");
				
				realElement.OnNameChanged -=  SymbolsGroup_OnNameChanged;
				realElement.OnParentGroupChanged-=SG_OnParentGroupChanged;
				realElement.OnCommentChanged -=  Group_OnCommentChanged;
				realElement.OnOriginChanged -=Group_OnOriginChanged;
				// Unhooks the group's own child list, the mirror of what SymbolList_OnElementAdded
				// hooked, so nested additions and removals stop being reported.
				realElement.Symbols.OnElementAdded -=  SymbolList_OnElementAdded;
				realElement.Symbols.OnElementRemoving -= SymbolList_OnElementRemoving;
				
				return;
			}
			
			// Non-group elements are assumed to be symbols; the handler list below must stay
			// identical to the one hooked in SymbolList_OnElementAdded so no handler outlives the
			// symbol's removal.
			Symbol realSymbolElement = Element as Symbol;
				
			if(!Element.OwnerIsChanging)
				_DisplayOutputForm.AddToDisplay(Element.ID + " Symbol Removed (" + Element.FullName + ")");
			realSymbolElement.OnNameChanged -= Symbol_OnNameChanged;
			realSymbolElement.OnCommentChanged -= TheSymbol_OnCommentChanged;
			realSymbolElement.OnOriginChanged -= TheSymbol_OnOriginChanged;
			realSymbolElement.OnItemExtensionChanged -= TheSymbol_OnItemExtensionChanged;
			realSymbolElement.OnGroupOwnerChanged -= TheSymbol_OnGroupOwnerChanged;
			realSymbolElement.OnAccessModeChanged -= TheSymbol_OnAccessModeChanged;
			realSymbolElement.OnBitsDefinitionChanged -= TheSymbol_OnBitsDefinitionChanged;
			realSymbolElement.OnSignatureChanged -= TheSymbol_OnSignatureChanged;
			realSymbolElement.OnStringLengthChanged -= TheSymbol_OnStringLengthChanged;
			realSymbolElement.OnAddressChanged -= TheSymbol_OnSymbolAddressChanged;
			realSymbolElement.OnSymbolDataTypeChanged -= TheSymbol_OnSymbolDataTypeChanged;
			realSymbolElement.OnSymbolRangeDefinitionChanged -= TheSymbol_OnSymbolRangeDefinitionChanged;
			realSymbolElement.OnDataTypeKindChanged -= TheSymbol_OnSymbolTypeKindChanged;
			realSymbolElement.OnSynchronousChanged -= TheSymbol_OnSynchronousChanged;
			realSymbolElement.OnUnitChanged -= TheSymbol_OnUnitChanged;
			realSymbolElement.OnUserVisibleTypeNameChanged -= TheSymbol_OnUserVisibleTypeNameChanged;
			realSymbolElement.OnValueModificationRateChanged -= TheSymbol_OnValueModificationRateChanged;
		}
		
        void								SymbolList_OnElementAdded(SymbolList TheList,IItemCommonProperties Element )
		{
			
			// Stays "Root" unless the element has a parent group or group owner.
			string	strContainter = "Root";
			
			// The modified flag is cleared before anything else, for groups and symbols alike.
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( Element );
			
			if(Element is SymbolsGroup)
			{
				var realElement = Element as SymbolsGroup;
				
				// Nested groups are labelled as "ID:FullName" of the parent; a group with ID 5
				// named Motors under parent ID 2 with full name Plant logs "5 SymbolsGroup Added
				// (Motors) in 2:Plant".
				if( realElement.ParentGroup != null )
					strContainter = realElement.ParentGroup.ID + ":" + realElement.ParentGroup.FullName;
					
				if(!Element.OwnerIsChanging)
					_DisplayOutputForm.AddToDisplay(realElement.ID + " SymbolsGroup Added (" + realElement.Name + ") in " + strContainter);
				
				realElement.OnNameChanged +=  SymbolsGroup_OnNameChanged;
				realElement.OnParentGroupChanged+=SG_OnParentGroupChanged;
				realElement.OnCommentChanged +=  Group_OnCommentChanged;
				realElement.OnOriginChanged +=Group_OnOriginChanged;
				// Hooking the new group's own Symbols list with these same two handlers makes
				// reporting recursive: items added inside the group, including subgroups, come
				// through here as well.
				realElement.Symbols.OnElementAdded +=  SymbolList_OnElementAdded;
				realElement.Symbols.OnElementRemoving += SymbolList_OnElementRemoving;
				return;
			}
			
			var realSymbolElement = Element as Symbol;
		
			// A symbol inside a group is labelled with the group's ID and FullName; a symbol
			// without an owner stays labelled "Root".
			if( realSymbolElement.GroupOwner != null )
				strContainter = realSymbolElement.GroupOwner.ID + ":" + realSymbolElement.GroupOwner.FullName;
				
			if(!Element.OwnerIsChanging)
				_DisplayOutputForm.AddToDisplay(Element.ID + " Symbol Added (" + Element.Name + ") in " + strContainter);
			
			// Every symbol property change is wired to its own handler; most of them refresh the
			// signature when auto mode is on, clear the modified flag and print the new value.
			realSymbolElement.OnNameChanged += Symbol_OnNameChanged;
			realSymbolElement.OnCommentChanged += TheSymbol_OnCommentChanged;
			realSymbolElement.OnOriginChanged += TheSymbol_OnOriginChanged;
			realSymbolElement.OnItemExtensionChanged += TheSymbol_OnItemExtensionChanged;
			realSymbolElement.OnGroupOwnerChanged += TheSymbol_OnGroupOwnerChanged;
			realSymbolElement.OnAccessModeChanged += TheSymbol_OnAccessModeChanged;
			realSymbolElement.OnBitsDefinitionChanged += TheSymbol_OnBitsDefinitionChanged;
			realSymbolElement.OnSignatureChanged += TheSymbol_OnSignatureChanged;
			realSymbolElement.OnStringLengthChanged += TheSymbol_OnStringLengthChanged;
			realSymbolElement.OnAddressChanged += TheSymbol_OnSymbolAddressChanged;
			realSymbolElement.OnSymbolDataTypeChanged += TheSymbol_OnSymbolDataTypeChanged;
			realSymbolElement.OnSymbolRangeDefinitionChanged += TheSymbol_OnSymbolRangeDefinitionChanged;
			realSymbolElement.OnDataTypeKindChanged += TheSymbol_OnSymbolTypeKindChanged;
			realSymbolElement.OnSynchronousChanged += TheSymbol_OnSynchronousChanged;
			realSymbolElement.OnUnitChanged += TheSymbol_OnUnitChanged;
			realSymbolElement.OnUserVisibleTypeNameChanged += TheSymbol_OnUserVisibleTypeNameChanged;
			realSymbolElement.OnValueModificationRateChanged += TheSymbol_OnValueModificationRateChanged;
		}

        /// <summary>
        /// Shared by symbol groups and data-type groups, which both hook it for comment changes.
        /// </summary>
        void								Group_OnCommentChanged(IItemCommonProperties TheItem)
		{
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Comment Modified :" + TheItem.Comment.ToString() );
		}

        /// <summary>
        /// The parent is shown as "ID:Name" of the new parent group, or "Root" when the group was
        /// moved to the top level.
        /// </summary>
        void SG_OnParentGroupChanged(SymbolsGroup TheGroup)
        {
            var	ParentStr = "Root";
            var anotherGroup = TheGroup;
            if (anotherGroup.ParentGroup != null)
            {
                ParentStr = anotherGroup.ParentGroup.ID + ":" + anotherGroup.ParentGroup.Name;
            }
            // The flag is cleared before the line is written, in the same order as the other group
            // handlers.
            _AssociatedLink.ResetSymbolsListItemModifiedFlag(TheGroup);
            _DisplayOutputForm.AddToDisplay(anotherGroup.ID + " SymbolsGroup Parent changed to " + ParentStr);
        }

        void								Group_OnOriginChanged(IItemCommonProperties TheItem)
		{
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Origin Modified :" +TheItem.Origin.ToString() );
		}


        void								SymbolsGroup_OnNameChanged(IItemCommonProperties TheItem)
		{
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			// Shows the group's short Name, whereas Symbol_OnNameChanged shows FullName for
			// groups.
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " SymbolsGroup Renamed (" + TheItem.Name + ")");
		}


		
		
		void 								Symbol_OnNameChanged(IItemCommonProperties TheItem)
		{
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );

			// Also accepts a group, logging it by FullName; only the symbol branch touches the
			// signature.
			if(TheItem is SymbolsGroup)
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " SymbolsGroup Renamed (" + TheItem.FullName + ")");
			else
				{
					// In auto mode the signature becomes the item's GetHashCode, assigned before
					// logging so the printed value is the new one.
					if(_AutoSignature)
						(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
						
					_DisplayOutputForm.AddToDisplay(TheItem.ID + " Symbol Renamed (" + TheItem.FullName + ") - " 
					                                + (TheItem as Symbol).Signature );
				}
		}
		
		void								TheSymbol_OnUserVisibleTypeNameChanged(IItemCommonProperties TheItem)
		{
			// Same pattern as the other symbol property handlers: optional auto signature, flag
			// reset, then a line ending with " - " and the current signature.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " UserVisibleTypeName Modified : " + (TheItem as Symbol).UserVisibleTypeName 
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnValueModificationRateChanged(IItemCommonProperties TheItem)
		{
			// The signature is assigned before the flag reset, so the reset also follows this
			// handler's own change.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " ValueModificationRate Modified : " + 
			                                (TheItem as Symbol).ValueModificationRate
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnUnitChanged(IItemCommonProperties TheItem)
		{
			
			// Unit is printed through ToString with the signature appended after " - ".
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Unit Modified : " + (TheItem as Symbol).Unit.ToString() 
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		
		void								TheSymbol_OnSynchronousChanged(IItemCommonProperties TheItem)
		{

			
			// The Synchronous value is printed through ToString with the current signature
			// appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Synchronous Modified : " + (TheItem as Symbol).Synchronous.ToString() 
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnSymbolTypeKindChanged(IItemCommonProperties TheItem)
		{
			var symbol = TheItem as Symbol;
			// The signature and flag are updated for every kind, even when no line is written
			// below.
			if(_AutoSignature)
				symbol.Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			// Compares the enum's integer values: only kinds ordered before
			// ComplexDataTypeKind.Basic are logged, so Basic and every kind after it leave no
			// line.
			if( (int)symbol.DataTypeKind < (int)ComplexDataTypeKind.Basic )
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " SymbolTypeKind Modified : " + symbol.DataTypeKind.ToString()
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnSymbolRangeDefinitionChanged(IItemCommonProperties TheItem)
		{
			var symbol = TheItem as Symbol;
			// Writes an error line when the item is not a Symbol, naming this handler.
			if( symbol == null )
				_DisplayOutputForm.AddToDisplay( ">>Error<< " + TheItem.ID + " Item is not a Symbol in TheSymbol_OnSymbolRangeDefinitionChanged." );
			
			if(_AutoSignature)
				symbol.Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			// A null RangeDefinition is reported as suppressed rather than modified, still with
			// the signature.
			if( symbol.RangeDefinition != null )
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " Symbol RangeDefinition Modified : " + symbol.RangeDefinition.ToString() + 
				                                " - " + symbol.Signature );
			else
					_DisplayOutputForm.AddToDisplay(TheItem.ID + " Symbol RangeDefinition Suppressed  - " + symbol.Signature );
		}
		
		void								TheSymbol_OnSymbolDataTypeChanged(IItemCommonProperties TheItem)
		{
			var symbol =TheItem as Symbol;
			if(_AutoSignature)
				symbol.Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			// When the attached type is cleared to null nothing is logged, though the signature
			// and flag are still updated.
			if( symbol.AttachedType != null )
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " AttachedType Modified : " + 
				                                symbol.AttachedType.ID + ", " + symbol.AttachedType.Name
				                                + " - " + (TheItem as Symbol).Signature );
		}
		
		
		void								TheSymbol_OnSymbolAddressChanged(IItemCommonProperties TheItem)
		{
			
			// The Address is printed through ToString with the signature appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " SymbolAddress Modified : " + (TheItem as Symbol).Address.ToString() 
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnStringLengthChanged(IItemCommonProperties TheItem)
		{
			
			// The new StringLength is printed with the signature appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " StringLength Modified : " + (TheItem as Symbol).StringLength.ToString()
			                               + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnSignatureChanged(IItemCommonProperties TheItem)
		{
			
			// In auto mode signature changes are neither flagged nor logged here; the other
			// handlers already print the signature they assign.
			if(_AutoSignature)
				return;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Signature Modified : " + (TheItem as Symbol).Signature.ToString());
		}
		
		void								TheSymbol_OnBitsDefinitionChanged(IItemCommonProperties TheItem)
		{
			
			// BitsDefinition is printed through ToString with the current signature appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID 
			                                + " BitsDefinition Modified : " + (TheItem as Symbol).BitsDefinition.ToString()
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnAccessModeChanged(IItemCommonProperties TheItem)
		{
			
			// Prints the symbol's Access property as the access mode.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " AccessMode Modified : " + (TheItem as Symbol).Access.ToString() 
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnGroupOwnerChanged(IItemCommonProperties TheItem)
		{
			// The message depends on the new owner: "moved to group :" with the group's FullName,
			// or "moved to Root" when the owner is null.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			if ((TheItem as Symbol).GroupOwner != null)
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " Symbol (" + (TheItem as Symbol).FullName + ") moved to group :" + 
				                                (TheItem as Symbol).GroupOwner.FullName);
			else
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " Symbol (" + (TheItem as Symbol).FullName + ") moved to Root" ) ;
		}
		
		void								TheSymbol_OnCommentChanged(IItemCommonProperties TheItem)
		{
			// Comment is printed through ToString with the signature appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Comment Modified : " +TheItem.Comment.ToString()
			                                + " - " + (TheItem as Symbol).Signature  );
		}
		
		void								TheSymbol_OnOriginChanged(IItemCommonProperties TheItem)
		{
			// Origin is printed through ToString with the signature appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Origin Modified : " +TheItem.Origin.ToString() 
			                                + " - " + (TheItem as Symbol).Signature );
		}
		
		void								TheSymbol_OnItemExtensionChanged(IItemCommonProperties TheItem)
		{

			// ItemExtension is printed through ToString with the signature appended.
			if(_AutoSignature)
				(TheItem as Symbol).Signature = TheItem.GetHashCode() ;
			
			_AssociatedLink.ResetSymbolsListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " ItemExtension Modified : " + TheItem.ItemExtension.ToString()
			                                + " - " + (TheItem as Symbol).Signature );
		}
		#endregion
		#region DataTypes Element Modification Management
		
		void								DataTypeList_OnElementAdded(DataTypeList TheList,IItemCommonProperties TheItem )
		{
			
			// Starts as "Root" and becomes the parent or owner group's "ID:Name" when one exists;
			// data types use the group's Name, whereas symbols use FullName.
			string	strContainter = "Root";
			
			// Uses the data-type variant of the flag reset, first thing for groups and data types
			// alike.
			_AssociatedLink.ResetDataTypeListItemModifiedFlag( TheItem );
			
			if(TheItem is DataTypesGroup)
			{
				var TheItemAsDataGroup = TheItem as DataTypesGroup;
				
				if( TheItemAsDataGroup.ParentGroup != null )
					strContainter = TheItemAsDataGroup.ParentGroup.ID + ":" + TheItemAsDataGroup.ParentGroup.Name;
				
				// Moves between owners do not log an add line, the same rule used for symbols.
				if( !TheItem.OwnerIsChanging )
					_DisplayOutputForm.AddToDisplay(TheItem.ID + " DataTypes Group Added (" + TheItem.Name + ") in " + strContainter);
				TheItemAsDataGroup.OnNameChanged += DataTypesGroup_OnNameChanged;
				TheItemAsDataGroup.OnParentGroupChanged += DataTypesGroup_OnParentGroupChanged;
				// Data-type groups reuse the symbol groups' comment and origin handlers.
				TheItemAsDataGroup.OnCommentChanged +=  Group_OnCommentChanged;
				TheItemAsDataGroup.OnOriginChanged += Group_OnOriginChanged;
				// Hooks the group's own DataTypes list with these handlers so types added in
				// nested groups are reported too.
				TheItemAsDataGroup.DataTypes.OnElementAdded +=  DataTypeList_OnElementAdded;
				TheItemAsDataGroup.DataTypes.OnElementRemoving += DataTypeList_OnElementRemoving;
				
				return;
			}
			
			// Non-group items are treated as DataTypeBase; the common events are hooked here and
			// the kind-specific ones in AttachToDataTypeSpecificEvents.
			var TheItemAsDataType = TheItem as DataTypeBase;
			
			if( TheItemAsDataType.GroupOwner != null )
				strContainter = TheItemAsDataType.GroupOwner.ID + ":" + TheItemAsDataType.GroupOwner.Name;
			
			if( !TheItem.OwnerIsChanging )
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " DataType Added (" + TheItem.Name + ") in " + strContainter);
			
			// Unlike the symbol handlers, these data-type handlers only log: they neither reset
			// the modified flag nor assign signatures.
			TheItemAsDataType.OnNameChanged += DataTypeBase_OnNameChanged;
			TheItemAsDataType.OnGroupOwnerChanged += DataTypeBase_OnGroupOwnerChanged;
			TheItemAsDataType.OnCommentChanged += DataTypeBase_OnCommentModified;
			TheItemAsDataType.OnOriginChanged += DataTypeBase_OnOriginModified;
			TheItemAsDataType.OnSignatureChanged += DataTypeBase_OnSignatureChanged;
			TheItemAsDataType.OnSynchronousChanged += DataTypeBase_OnSynchronousChanged;
			TheItemAsDataType.OnUnitChanged += DataTypeBase_OnUnitChanged;
			TheItemAsDataType.OnAccessModeChanged += DataTypeBase_OnAccessModeChanged;
			TheItemAsDataType.OnDataTypeReplaced += DataTypeBase_OnDataTypeReplaced;
			TheItemAsDataType.OnExternDataSizeChanged += DataTypeBase_OnExternDataSizeChanged;
			TheItemAsDataType.OnItemExtensionChanged += DataTypeBase_OnItemExtensionChanged;
			// Hooked last, once the item is known to be a data type, so its Kind selects the extra
			// events to watch.
			AttachToDataTypeSpecificEvents( TheItemAsDataType );
		}
		
		
		void 								DataTypeList_OnElementRemoving(DataTypeList TheList, IItemCommonProperties TheItem )
		{
			// Mirror of DataTypeList_OnElementAdded: groups unhook their own list and events and
			// return early.
			if(TheItem is DataTypesGroup)
			{
				var TheItemAsDataTypesGroup = TheItem as DataTypesGroup;
				if(!TheItem.OwnerIsChanging)
					_DisplayOutputForm.AddToDisplay(TheItem.ID + " DataTypes Group Removed (" + TheItem.Name + ")");
				TheItemAsDataTypesGroup.OnNameChanged -= DataTypesGroup_OnNameChanged;
				TheItemAsDataTypesGroup.OnParentGroupChanged-=DataTypesGroup_OnParentGroupChanged;
				TheItemAsDataTypesGroup.OnCommentChanged -=  Group_OnCommentChanged;
				TheItemAsDataTypesGroup.OnOriginChanged -=Group_OnOriginChanged;
				TheItemAsDataTypesGroup.DataTypes.OnElementAdded -=  DataTypeList_OnElementAdded;
				TheItemAsDataTypesGroup.DataTypes.OnElementRemoving -= DataTypeList_OnElementRemoving;
				return;
			}
			
			var TheItemAsDataType = TheItem as DataTypeBase;
			// The removal line uses FullName, while the add line uses Name.
			if(!TheItem.OwnerIsChanging)
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " DataType Removed (" + TheItem.FullName + ")");
			TheItemAsDataType.OnNameChanged -= DataTypeBase_OnNameChanged;
			TheItemAsDataType.OnGroupOwnerChanged -= DataTypeBase_OnGroupOwnerChanged;
			TheItemAsDataType.OnCommentChanged -= DataTypeBase_OnCommentModified;
			TheItemAsDataType.OnOriginChanged -= DataTypeBase_OnOriginModified;
			TheItemAsDataType.OnSignatureChanged -= DataTypeBase_OnSignatureChanged;
			TheItemAsDataType.OnSynchronousChanged -= DataTypeBase_OnSynchronousChanged;
			TheItemAsDataType.OnUnitChanged -= DataTypeBase_OnUnitChanged;
			TheItemAsDataType.OnAccessModeChanged -= DataTypeBase_OnAccessModeChanged;
			TheItemAsDataType.OnDataTypeReplaced -= DataTypeBase_OnDataTypeReplaced;
			TheItemAsDataType.OnExternDataSizeChanged -= DataTypeBase_OnExternDataSizeChanged;
			TheItemAsDataType.OnItemExtensionChanged -= DataTypeBase_OnItemExtensionChanged;
			// Unhooks by the type's current Kind, which must still be the kind it had when hooked
			// for the right events to be removed.
			DetachFromDataTypeSpecificEvents( TheItemAsDataType );
		}
		
		void								AttachToDataTypeSpecificEvents( DataTypeBase TheDataTypeBase )
		{
			// Kinds not listed here get only the common events; the named basic, enumeration,
			// array, structure and function block kinds each get their own set.
			switch( TheDataTypeBase.Kind )
			{
				case ComplexDataTypeKind.StructureType://26
				{
					var TypeAsStruct = TheDataTypeBase as StructureDataType;
					TypeAsStruct.OnBlockModeChanged += DataType_OnBlockModeChanged;
					var TheStruct = TheDataTypeBase as StructureDataType;
					// Structure fields are tracked through their list: each field added later is
					// hooked in Fields_OnElementAdded, while fields already present are not
					// walked.
					TheStruct.Fields.OnElementAdded += Fields_OnElementAdded;
					TheStruct.Fields.OnElementChanged += Fields_OnElementChanged;
					TheStruct.Fields.OnElementRemoving += Fields_OnElementRemoving;
					break;
				}
				case ComplexDataTypeKind.FunctionBlockType://27
				{
					var TypeAsFB = TheDataTypeBase as FunctionBlockDataType;
					// A function block has three field lists, input, in-out and output, and all
					// three share the same field handlers.
					TypeAsFB.InputFields.OnElementAdded += Fields_OnElementAdded;
					TypeAsFB.InputFields.OnElementChanged += Fields_OnElementChanged;
					TypeAsFB.InputFields.OnElementRemoving += Fields_OnElementRemoving;
					
					TypeAsFB.InOutFields.OnElementAdded += Fields_OnElementAdded;
					TypeAsFB.InOutFields.OnElementChanged += Fields_OnElementChanged;
					TypeAsFB.InOutFields.OnElementRemoving += Fields_OnElementRemoving;
					
					TypeAsFB.OutputFields.OnElementAdded += Fields_OnElementAdded;
					TypeAsFB.OutputFields.OnElementChanged += Fields_OnElementChanged;
					TypeAsFB.OutputFields.OnElementRemoving += Fields_OnElementRemoving;
					
					break;
				}
				case ComplexDataTypeKind.ArrayType://25
				{
					var TheArray = TheDataTypeBase as ArrayDataType;
					// Arrays report changes on the array type itself; there is no field list to
					// watch.
					TheArray.OnDataTypeKindChanged += Array_OnDataTypeKindChanged;
					TheArray.OnAttachedTypeChanged += Array_OnAttachedTypeChanged;
					TheArray.OnBitsDefinitionChanged += Array_OnBitsDefinitionChanged;
					TheArray.OnBlockModeChanged += Array_OnBlockModeChanged;
					TheArray.OnUserVisibleTypeNameChanged += Array_OnUserVisibleTypeNameChanged;
					TheArray.OnStringLengthChanged += Array_OnStringLengthChanged;
					TheArray.OnNumberOfDimensionsChanged += Array_OnNumberOfDimensionsChanged;
					TheArray.OnDimensionChanged += Array_OnDimensionChanged;
					TheArray.OnElementUserVisibleTypeNameChanged += Array_ElementUserVisibleTypeNameChanged;
					break;
				}
				case ComplexDataTypeKind.EnumerationType://24
				{
					var TheEnumeration = TheDataTypeBase as EnumerationDataType;
					// Enumerations report size, base type, bit and value-list changes; their unit
					// handler is not hooked here.
					TheEnumeration.OnSizeChanged += Enumeration_OnSizeChanged;
					TheEnumeration.OnBaseTypeChanged += Enumeration_OnBaseTypeChanged;
					TheEnumeration.OnBitsDefinitionChanged += Enumeration_OnBitsDefinitionChanged;
					TheEnumeration.OnEnumerationChanged += Enumeration_OnEnumerationChanged;
					
					break;
				}
				case ComplexDataTypeKind.Basic://23
				{
					var TheNamedBasic = TheDataTypeBase as NamedBasicDataType;
					// Named basic types report bit, overridden type, range, string length and
					// visible name changes.
					TheNamedBasic.OnBitsDefinitionChanged += NamedBasic_OnBitsDefinitionChanged;
					TheNamedBasic.OnOverridenTypeChanged += NamedBasic_OnOverridenTypeChanged;
					TheNamedBasic.OnRangeDefinitionChanged += NamedBasic_OnRangeDefinitionChanged;
					TheNamedBasic.OnStringLengthChanged += NamedBasic_OnStringLengthChanged;
					TheNamedBasic.OnUserVisibleTypeNameChanged += NamedBasic_OnUserVisibleTypeNameChanged;
					break;
				}
			}
		}

		void 								DetachFromDataTypeSpecificEvents( DataTypeBase TheDataTypeBase )
		{
			// Must mirror AttachToDataTypeSpecificEvents case by case so every kind-specific hook
			// is removed when the type leaves the list.
			switch( TheDataTypeBase.Kind )
			{
				case ComplexDataTypeKind.StructureType :
				{
					var TypeAsStruct = TheDataTypeBase as StructureDataType;
					TypeAsStruct.OnBlockModeChanged -= DataType_OnBlockModeChanged;
					var TheStruct = TheDataTypeBase as StructureDataType;
					TheStruct.Fields.OnElementAdded -= Fields_OnElementAdded;
					TheStruct.Fields.OnElementChanged -= Fields_OnElementChanged;
					TheStruct.Fields.OnElementRemoving -= Fields_OnElementRemoving;
					break;
				}
				case ComplexDataTypeKind.FunctionBlockType :
				{
					var TypeAsFB = TheDataTypeBase as FunctionBlockDataType;
					TypeAsFB.InputFields.OnElementAdded -= Fields_OnElementAdded;
					TypeAsFB.InputFields.OnElementChanged -= Fields_OnElementChanged;
					TypeAsFB.InputFields.OnElementRemoving -= Fields_OnElementRemoving;
					
					TypeAsFB.InOutFields.OnElementAdded -= Fields_OnElementAdded;
					TypeAsFB.InOutFields.OnElementChanged -= Fields_OnElementChanged;
					TypeAsFB.InOutFields.OnElementRemoving -= Fields_OnElementRemoving;
					
					TypeAsFB.OutputFields.OnElementAdded -= Fields_OnElementAdded;
					TypeAsFB.OutputFields.OnElementChanged -= Fields_OnElementChanged;
					TypeAsFB.OutputFields.OnElementRemoving -= Fields_OnElementRemoving;
					
					break;
				}
				case ComplexDataTypeKind.ArrayType :
				{
					var TheArray = TheDataTypeBase as ArrayDataType;
					TheArray.OnDataTypeKindChanged -= Array_OnDataTypeKindChanged;
					TheArray.OnAttachedTypeChanged -= Array_OnAttachedTypeChanged;
					TheArray.OnBitsDefinitionChanged -= Array_OnBitsDefinitionChanged;
					TheArray.OnBlockModeChanged -= Array_OnBlockModeChanged;
					TheArray.OnUserVisibleTypeNameChanged -= Array_OnUserVisibleTypeNameChanged;
					TheArray.OnStringLengthChanged -= Array_OnStringLengthChanged;
					TheArray.OnNumberOfDimensionsChanged -= Array_OnNumberOfDimensionsChanged;
					TheArray.OnDimensionChanged -= Array_OnDimensionChanged;
					TheArray.OnElementUserVisibleTypeNameChanged -= Array_ElementUserVisibleTypeNameChanged;
					break;
				}
				case ComplexDataTypeKind.EnumerationType :
				{
					var TheEnumeration = TheDataTypeBase as EnumerationDataType;
					TheEnumeration.OnSizeChanged -= Enumeration_OnSizeChanged;
					TheEnumeration.OnBaseTypeChanged -= Enumeration_OnBaseTypeChanged;
					TheEnumeration.OnBitsDefinitionChanged -= Enumeration_OnBitsDefinitionChanged;
					TheEnumeration.OnEnumerationChanged -= Enumeration_OnEnumerationChanged;
					
					break;
				}
				case ComplexDataTypeKind.Basic :
				{
					var TheNamedBasic = TheDataTypeBase as NamedBasicDataType;
					TheNamedBasic.OnBitsDefinitionChanged -= NamedBasic_OnBitsDefinitionChanged;
					TheNamedBasic.OnOverridenTypeChanged -= NamedBasic_OnOverridenTypeChanged;
					TheNamedBasic.OnRangeDefinitionChanged -= NamedBasic_OnRangeDefinitionChanged;
					TheNamedBasic.OnStringLengthChanged -= NamedBasic_OnStringLengthChanged;
					TheNamedBasic.OnUserVisibleTypeNameChanged -= NamedBasic_OnUserVisibleTypeNameChanged;
					break;
				}
			}
		}
		
		void 								DataTypesGroup_OnNameChanged(IItemCommonProperties TheItem)
		{
			_AssociatedLink.ResetDataTypeListItemModifiedFlag(TheItem);
			// Logs the group by FullName after clearing its data-type modified flag.
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " SymbolsGroup Renamed (" + TheItem.FullName+ ")");
		}
		
		void								DataTypesGroup_OnParentGroupChanged(IItemCommonProperties TheItem)
		{
			var	ParentStr = "Root";
			// The item is assumed to be a DataTypesGroup; the parent appears as "ID:Name", or
			// "Root" when there is none.
			var anotherProp = TheItem as DataTypesGroup;
			if (anotherProp.ParentGroup != null)
			{
				ParentStr = anotherProp.ParentGroup.ID + ":" + anotherProp.ParentGroup.Name;
			}
			_AssociatedLink.ResetDataTypeListItemModifiedFlag(TheItem);
			_DisplayOutputForm.AddToDisplay(anotherProp.ID + " TheDataTypesGroup Parent changed to " + ParentStr);
		}
		
		void								DataTypesGroupOnCommentChanged(IItemCommonProperties TheItem)
		{
			// Clears the data-type modified flag, then logs the comment through ToString.
			_AssociatedLink.ResetDataTypeListItemModifiedFlag( TheItem );
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Comment Modified : " + TheItem.Comment.ToString() );
		}

        void								DataTypeBase_OnUnitChanged(DataTypeBase TheDataType)
		{
			// A null Unit is reported as deleted rather than modified.
			if( TheDataType.Unit != null )
				_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Unit Modified : " + TheDataType.Unit.ToString() );
			else
					_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Unit Deleted" );
		}

        void								DataTypeBase_OnSynchronousChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Synchronous Modified : "
			                                + TheDataType.Synchronous.ToString() );
		}

        void								DataTypeBase_OnSignatureChanged(IItemCommonProperties TheDataType)
		{
			// A null Signature is reported as invalided; otherwise its ToString value is shown.
			if( TheDataType.Signature !=null )
				_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Signature Modified : " +TheDataType.Signature.ToString() );
			else
					_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Signature Invalided");

		}

		void								DataTypeBase_OnGroupOwnerChanged( DataTypeBase TheDataType)
		{
			// A null GroupOwner means the type now sits at the top level; otherwise the owner's
			// FullName is shown.
			if(TheDataType.GroupOwner == null)
				_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Moved to Root" );
			else
					_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType Moved to " + TheDataType.GroupOwner.FullName);
		}

		void								DataTypeBase_OnCommentModified(IItemCommonProperties TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " DataType Comment Modified : " + TheItem.Comment.ToString() );
		}

		void								DataTypeBase_OnOriginModified(IItemCommonProperties TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Origin Modified : " +TheItem.Origin.ToString() );
		}

		void								DataTypeBase_OnItemExtensionChanged(IItemCommonProperties TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " ItemExtension Modified ");
		}

		void								DataTypeBase_OnNameChanged(IItemCommonProperties TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " DataType Renamed (" + TheItem.FullName + ")");
		}

		void								DataTypeBase_OnAccessModeChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType AccessMode Modified : " + TheDataType.Access);
		}

		void								DataTypeBase_OnDataTypeReplaced(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType)
		{
			// Logs the ID of the replaced type together with the Kind of the replacing one.
			_DisplayOutputForm.AddToDisplay(CurrentDataType.ID + " DataType Kind Modified : " + ByNewDataType.Kind.ToString());
		}

		void								DataType_OnBlockModeChanged( DataTypeBase TheDataType)
		{
			// The cast holds because this handler is hooked only in the StructureType branch.
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataType BlockMode Modified : " + ((StructureDataType)TheDataType).IsBlockMode.ToString());
		}

		void								DataTypeBase_OnExternDataSizeChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " ExternDataSize Modified : " + TheDataType.ExternDataSize.ToString() );
		}

		void								Fields_OnElementRemoving(Field TheField)
		{
			// The field's own handlers are removed before the line is written so a removed field
			// stops reporting changes.
			DetachFromField(TheField);
			_DisplayOutputForm.AddToDisplay(TheField.ID + " Field (" + TheField.FullName + ") Removed");
		}

		void								Fields_OnElementChanged(Field TheField)
		{
			_DisplayOutputForm.AddToDisplay(TheField.ID + " Field (" + TheField.FullName + ") Modified");
		}

		void								Fields_OnElementAdded(Field TheField )
		{
			// New fields are hooked before logging, so later edits to the field produce their own
			// lines.
			AttachToField(TheField);
			// A field without an owner type is still hooked but logged with an "Error:" prefix and
			// "Unknown DataType".
			if( TheField.OwnerType != null )
				_DisplayOutputForm.AddToDisplay(TheField.ID + " Field (" + TheField.Name + ") Added to " + TheField.OwnerType.FullName);
			else
				_DisplayOutputForm.AddToDisplay("Error: " + TheField.ID + " Field (" + TheField.Name + ") Added to Unknown DataType");
		}

		void								AttachToField( Field TheField )
		{
			// These eight hooks must match DetachFromField one for one.
			TheField.OnNameChanged += Field_OnNameModified;
			TheField.OnCommentChanged += Field_OnCommentModified;
			TheField.OnAccessModeChanged += Field_OnAccessModeModified;
			TheField.OnAddressChanged += Field_OnAddressModified;
			TheField.OnBitsDefinitionChanged += Field_OnBitsDefinitionModified;
			TheField.OnDataTypeChanged += Field_OnDataTypeModified;
			TheField.OnDataTypeKindChanged += Field_OnDataTypeKindModified;
			TheField.OnStringLengthChanged += Field_OnStringLengthModified;
		}

		void								DetachFromField( Field TheField )
		{
			TheField.OnNameChanged -= Field_OnNameModified;
			TheField.OnCommentChanged -= Field_OnCommentModified;
			TheField.OnAccessModeChanged -= Field_OnAccessModeModified;
			TheField.OnAddressChanged -= Field_OnAddressModified;
			TheField.OnBitsDefinitionChanged -= Field_OnBitsDefinitionModified;
			TheField.OnDataTypeChanged -= Field_OnDataTypeModified;
			TheField.OnDataTypeKindChanged -= Field_OnDataTypeKindModified;
			TheField.OnStringLengthChanged -= Field_OnStringLengthModified;
			
		}

		void 								Field_OnNameModified(IItemCommonProperties TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field Name Modified : " + TheItem.Name );
		}

		void								Field_OnCommentModified(IItemCommonProperties TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field Comment Modified : " + TheItem.Comment.ToString() );
		}

		void								Field_OnAccessModeModified(Field TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field Access Mode Modified : "  + TheItem.Access.ToString());
		}

		void								Field_OnAddressModified(Field TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field Address Modified : "  + TheItem.Address.ToString());
		}

		void								Field_OnBitsDefinitionModified(Field TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field BitsDefinition Modified : "  + TheItem.BitsDefinition.ToString());
		}

		void								Field_OnStringLengthModified(Field TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field String Length Modified : "  + TheItem.StringLength.ToString());
		}

		void								Field_OnDataTypeModified(Field TheItem)
		{
			// Clearing a field's attached type is logged as "Modified to null"; otherwise the
			// type's FullName is shown.
			if( TheItem.AttachedType == null )
				_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field DataType Modified  to null" );
			else
					_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field Attached Type Modified : "  + TheItem.AttachedType.FullName);
		}

		void								Field_OnDataTypeKindModified(Field TheItem)
		{
			_DisplayOutputForm.AddToDisplay(TheItem.ID + " Field DataTypeKind Modified : "  + TheItem.DataTypeKind.ToString());
		}

		void								Enumeration_OnSizeChanged(DataTypeBase TheDataType)
		{
			// The cast holds because the size event is hooked only on enumeration types.
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " Size Modified : " + ((EnumerationDataType)TheDataType).Size.ToString());
		}

		void 								Enumeration_OnUnitChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " Unit Modified : " + ((EnumerationDataType)TheDataType).Unit.ToString());
		}

		void 								Enumeration_OnBaseTypeChanged(DataTypeBase TheDataType)
		{
			// The enumeration's BaseOfType is printed through ToString.
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " BaseType Modified : " + (TheDataType as EnumerationDataType).BaseOfType.ToString());
		}

		void								Enumeration_OnBitsDefinitionChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " BitsDefinition Modified : " + (TheDataType as EnumerationDataType).BitsDefinition.ToString());
		}

		void								Enumeration_OnEnumerationChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " Enumeration Modified");
		}

		void								NamedBasic_OnBitsDefinitionChanged( DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " BitsDefinition Modified : " + (TheDataType as NamedBasicDataType).BitsDefinition.ToString());
		}

		void								NamedBasic_OnOverridenTypeChanged( DataTypeBase TheDataType)
		{
			// Prints the named basic type's OverridenType through ToString.
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " OverridenType Modified : " + (TheDataType as NamedBasicDataType).OverridenType.ToString());
		}

		void								NamedBasic_OnRangeDefinitionChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " RangeDefinition Modified : " + (TheDataType as NamedBasicDataType).RangeDefinition.ToString());
		}

		void								NamedBasic_OnStringLengthChanged( DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " StringLength Modified : " + (TheDataType as NamedBasicDataType).StringLength.ToString());
		}

		void								NamedBasic_OnUserVisibleTypeNameChanged( DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " UserVisibleTypeName Modified : " + (TheDataType as NamedBasicDataType).UserVisibleTypeName.ToString());
		}

		void								Array_OnDataTypeKindChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " DataTypeKind Modified : " + (TheDataType as ArrayDataType).DataTypeKind.ToString() );
		}

		void								Array_OnAttachedTypeChanged(DataTypeBase TheDataType)
		{
			// Prints the array's AttachedType through ToString.
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " AttachedType Modified : " + (TheDataType as ArrayDataType).AttachedType.ToString() );
		}

		void								Array_OnBitsDefinitionChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " BitsDefinition Modified : " + (TheDataType as ArrayDataType).BitsDefinition.ToString() );
		}

		void								Array_OnBlockModeChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " IsBlockMode Modified : " + (TheDataType as ArrayDataType).IsBlockMode.ToString() );
		}

		void								Array_OnUserVisibleTypeNameChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " UserVisibleTypeName Modified : " + (TheDataType as ArrayDataType).UserVisibleTypeName.ToString() );
		}

		void								Array_OnStringLengthChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " StringLength Modified : " + (TheDataType as ArrayDataType).StringLength.ToString() );
		}

		void								Array_OnNumberOfDimensionsChanged(DataTypeBase TheDataType)
		{
			// Prints the new dimension count; Array_OnDimensionChanged below logs only that a
			// dimension changed, without values.
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " NumberOfDimensions Modified : " + (TheDataType as ArrayDataType).NumberOfDimensions.ToString() );
		}

		void								Array_OnDimensionChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " Dimension Modified " );
		}
		

		void								Array_ElementUserVisibleTypeNameChanged(DataTypeBase TheDataType)
		{
			_DisplayOutputForm.AddToDisplay(TheDataType.ID + " ElementUserVisibleTypeName Modified : " + (TheDataType as ArrayDataType).ElementUserVisibleTypeName.ToString() );
		}
		#endregion
		
		// Public key expected from the calling assembly (placeholder value).
		static byte[]						_ExpectedSignatureKey = new byte[] {
0x00
		};
		
	}
}
