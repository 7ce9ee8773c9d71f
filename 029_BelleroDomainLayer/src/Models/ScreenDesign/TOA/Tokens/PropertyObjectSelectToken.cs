/*
 * Abstract base for script tokens that pick one named property object from the list a subclass
 * supplies through Objects, and keep that choice consistent as the objects change. Each instance
 * subscribes to a rename event of type T1 and a remove event of type T2 when it is built, and
 * passes them to the subclass hooks. Those hooks can call IterateAndUpdateSource to walk the
 * object tree and adjust the stored name. A missing selection is marked by prefixing the stored
 * name with "[undefined]"; the getter adds or strips this prefix on each read, and validation and
 * HasError report it. Subclasses supply the binding source entries and type name from which the
 * binding save dictionary is built, and events are released through UnsubscribeEvents or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
	public abstract class PropertyObjectSelectToken<T1, T2> : AbstractToken, IPropertyObjectSelectToken where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
	{
        #region Private
        /// <summary>
        /// Subscription handles for the remove (T2) and rename (T1) events, kept so
        /// UnsubscribeEvents can release them; they are null when ServiceEventHandler was null.
        /// </summary>
        private IEventSubscriptionToken deleteToken;
        /// <summary>
        /// Backing field for IsBindingSupport, which alone decides NeedSaveBindingData and so
        /// whether GetBindingSaveDictionary produces anything.
        /// </summary>
        private bool isBindingSupport;
        private IEventSubscriptionToken nameChangeToken;
        #endregion

        #region Protected
        protected enum ActionTypeEnum { Remove, Rename }
        protected IPropertyObject rootObject;
        /// <summary>
        /// Stored selection, possibly carrying the "[undefined]" prefix; ActualName gives the bare
        /// name, and SelectedObjectName refreshes the prefix before returning it.
        /// </summary>
        protected string selectedObjectName;
        #endregion

        #region Abstract Methods
        public abstract IEnumerable<IPropertyObject> Objects { get; }
        protected abstract string TypeString { get; }

        protected abstract void UpdateSourceOnRemove(object args);
        protected abstract void UpdateSourceOnRename(object args);
        #endregion

        #region Constructor
        public PropertyObjectSelectToken(ITargetService service, TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            Service = service;
            // The root comes from the script node; with a null node RootScreenModel stays null, so
            // GetBindingID and GetSourceNameFromBinding skip their screen-based paths.
            rootObject = node?.RootNode;
            InitializeEvent();
        }
        public PropertyObjectSelectToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(parentNode,data)
        {
            Service = service;
            this.rootObject = rootObject;
            // A saved name is restored with any prefix that GetSaveDictionaryInternal wrote; a
            // non-string value leaves the selection null.
            if (data.TryGetValue("SelectedObjectName", out object value))
            {
                selectedObjectName = value as string;
            }
            InitializeEvent();
        }
        #endregion

        #region Properties
        public IScreenModel RootScreenModel => rootObject as IScreenModel;

        /// <summary>
        /// Reading checks the stored name against the current Objects and may rewrite the field.
        /// Example: if "Pump1" is no longer in Objects it becomes "[undefined]Pump1", and once an
        /// object named "Pump1" is back the next read returns "Pump1". Null or empty values are
        /// returned untouched.
        /// </summary>
        public virtual string SelectedObjectName
        {
            get
            {
                if (!string.IsNullOrEmpty(selectedObjectName))
                {
                    if (IsInvalidSelectedObjectName(ActualName))
                    {
                        // The IsUndefined check keeps the prefix from being added twice on
                        // repeated reads.
                        if (!IsUndefined)
                        {
                            selectedObjectName = "[undefined]" + selectedObjectName;
                        }
                    }
                    else
                    {
                        if (IsUndefined)
                        {
                            selectedObjectName = ActualName;
                        }
                    }
                }
                return selectedObjectName;
            }
            set => SetProperty(ref selectedObjectName, value, nameof(SelectedObjectName));
        }
		public ITargetService Service { get; private set; }
		/// <summary>
		/// Selected name with the first "[undefined]" removed; "[undefined]Pump1" gives "Pump1".
		/// </summary>
		protected virtual string ActualName
		{
			get
			{
				if (selectedObjectName?.Contains("[undefined]") ?? false)
				{
					return selectedObjectName.Remove(selectedObjectName.IndexOf("[undefined]", StringComparison.OrdinalIgnoreCase), "[undefined]".Length);
				}
				return selectedObjectName;
			}
		}
		protected bool IsBindingSupport
		{
			get => this.isBindingSupport;
			set => this.isBindingSupport = value;
		}
		protected bool IsUndefined => selectedObjectName?.Contains("[undefined]") ?? false;
		#endregion    
                        
        #region Override Methods           
        /// <summary>
        /// Goes through the getter, so the prefix is refreshed against Objects before IsUndefined
        /// is checked.
        /// </summary>
        public override bool HasError => string.IsNullOrEmpty(SelectedObjectName) || IsUndefined;
        public override bool NeedSaveBindingData => IsBindingSupport;

        /// <summary>
        /// A generated ID is used only when the base returns none and the root is a screen model; a
        /// set ValidationID takes priority over the generated form.
        /// </summary>
        public override string GetBindingID()
        {
            string bindingId = base.GetBindingID();
            if (string.IsNullOrEmpty(bindingId) && RootScreenModel != null)
            {
                if (!string.IsNullOrEmpty(ValidationID))
                {
                    return ValidationID;
                }
                int operationsCount = RootScreenModel.LoadedOperationsCount;
                // The index is the number of nodes under the parent's topmost ancestor plus the
                // screen's LoadedTokenCount; any null link in that chain makes the sum null and
                // yields -1. Example: Name "Var", 2 loaded operations, 5 flattened nodes and 3
                // loaded tokens give "Var_2_8".
                int tokenIndex = (ParentNode?.Ancestors()?.LastOrDefault()?.Flatten()?.Count() + RootScreenModel.LoadedTokenCount) ?? -1;
                // An unset token type produces an empty ID even though the counts were already
                // computed.
                if (Type == default(TokenTypes))
                {
                    return string.Empty;
                }
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", Name, operationsCount, tokenIndex);
            }
            return bindingId;
        }

        /// <summary>
        /// The result is empty unless binding is supported and a binding object is created;
        /// otherwise it holds Name (the binding ID) and Properties, a one-item list of the
        /// binding's save data tagged with TypeString, Script and TokenId.
        /// </summary>
        public override IDictionary<string, object> GetBindingSaveDictionary()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (NeedSaveBindingData)
            {
                IBinding binding = CreateBindingObj();
                if (binding != null)
                {
                    IDictionary<string, object> bindingData = binding.GetSaveDictionary();
                    // The binding's save data must not already hold a Name key, since Add throws
                    // on a duplicate; the other two keys are assigned and simply overwrite.
                    bindingData.Add("Name", TypeString);
                    bindingData["Script"] = true;
                    bindingData["TokenId"] = TokenId;
                    dictionary.Add("Name", GetBindingID());
                    dictionary.Add("Properties", new List<object> { bindingData });
                }
            }
            return dictionary;
        }
        #endregion

        #region Public Methods       
        public IPropertyObject GetSelectedObject()
        {
            return GetSelectedObjectInternal();
        }
        public void InitializeSubscription()
        {
            InitializeEvent();
            InitializeAdditionalEvent();
        }
        public virtual void UnsubscribeEvents()
        {
            UnsubscribeEventToken(ref nameChangeToken);
            UnsubscribeEventToken(ref deleteToken);
        }
		#endregion	  	
		
		#region Protected Methodss         
        /// <summary>
        /// Wraps GetBindingDictionary under a Source key and passes it to the binding service.
        /// Because the base GetBindingSourceDictionary is empty, no binding is created unless a
        /// subclass override supplies entries.
        /// </summary>
        protected virtual IBinding CreateBindingObj()
        {
            IDictionary<string, object> dictionary = new Dictionary<string, object>();
            IDictionary<string, object> dic = GetBindingDictionary();
            if (dic.Count > 0)
            {
                dictionary.Add("Source", dic);
                return Service.BindingService.Create(GetBindingTypeName(), dictionary);
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                UnsubscribeEvents();
            }
        }
		
		protected virtual IDictionary<string, object> GetBindingDictionary()
		{
			IDictionary<string, object> source = GetBindingSourceDictionary();
			if (source.Count > 0)
			{
				// The nesting is Source, then this dictionary, then Source again holding the
				// subclass entries, always in TwoWay mode.
				return new Dictionary<string, object>
				{
					["Type"]        = "Binding",
					["BindingType"] = GetBindingTypeName(),
					["Source"]      = source,
					["Mode"]        = BindingMode.TwoWay
				};
			}
			return new Dictionary<string, object>();
		}

        protected virtual IDictionary<string, object> GetBindingSourceDictionary()
		{
			return new Dictionary<string, object>();
		}
		
		protected virtual string GetBindingTypeName()
        {
            return string.Empty;
        }
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Written through the getter, so an unresolved selection is saved with its prefix and
            // is reloaded as undefined.
            dictionary.Add("SelectedObjectName",SelectedObjectName);
        }
        protected virtual IPropertyObject GetSelectedObjectInternal()
        {
            // Exact, case-sensitive name match. A prefixed name matches nothing, so an undefined
            // selection yields null, as does a null Objects.
            return Objects?.FirstOrDefault(x => x.Name == SelectedObjectName);
        }
		/// <summary>
		/// Looks up the stored binding for this screen, binding ID and TypeString, rebuilds its
		/// source, synchronizes it and returns the element name up to the first dot; "Tank1.Level"
		/// gives "Tank1". It returns an empty string when nothing is selected, the root is not a
		/// screen model, or no Source entry exists.
		/// </summary>
		protected virtual string GetSourceNameFromBinding()
		{
			if((!string.IsNullOrEmpty(SelectedObjectName) && RootScreenModel!=null))
			{
				var screenId = RootScreenModel.Id;
				var screenIdentifier = RootScreenModel.Identifier;
				IDictionary<string, object> bindingSource = Service?.BindingService?.GetBindingSource(screenId, screenIdentifier, GetBindingID(), TypeString);
				if (bindingSource != null && bindingSource.Count > 0 && bindingSource.TryGetValue("Source", out object source))
				{
					IBindingSource bindingSrc = Service.BindingService.CreateBindingSource(GetBindingTypeName(), source as IDictionary<string, object>);
					bindingSrc?.Synchronize();
					return bindingSrc?.ElementName?.Split('.')?.First();
				}
			}
			return string.Empty;
		}	
		protected virtual void InitializeAdditionalEvent()
        {
            
        }	
		/// <summary>
		/// Depth-first walk over the given objects and their nested PropertyObjects, applying the
		/// remove or rename update to each name.
		/// </summary>
		protected void IterateAndUpdateSource(IList<IPropertyObject> propertyObjects,ActionTypeEnum operationType)
		{
			switch (operationType)
			{
				case ActionTypeEnum.Remove:
					IterateAndUpdateOnSourceRemove(propertyObjects);
					return;
				case ActionTypeEnum.Rename:
					IterateAndUpdateOnSourceRename(propertyObjects);
					return;
				default:
					throw new ArgumentOutOfRangeException(nameof(operationType), operationType, null);
			}
		}	
		protected void RaiseSelectedObjectNameChangedNoStack()
		{
			// SuppressStack is set only around the notification and the screen refresh, then reset
			// to false.
			SuppressStack = true;
			OnPropertyChanged(nameof(SelectedObjectName));
			UpdateModifiedScreen();
			SuppressStack = false;
		}	
		/// <summary>
		/// Clearing the caller's field makes later calls no-ops, so UnsubscribeEvents can run from
		/// both CloneInternal and Dispose.
		/// </summary>
		protected void UnsubscribeEventToken(ref IEventSubscriptionToken token)
		{
			if (token != null)
			{
				this.ServiceEventHandler.Unsubscribe(token);
				token = null;
			}
		}	
		/// <summary>
		/// When the removed name is the current selection and is not yet marked, the marker is
		/// added and the change announced; if it is already marked, only the screen is refreshed.
		/// Other names are ignored.
		/// </summary>
		protected virtual void UpdateSourceOnRemoveInternal(string targetName)
		{
			if (targetName == this.ActualName && !this.IsUndefined)
			{
				this.selectedObjectName = "[undefined]" + this.selectedObjectName;
				this.OnPropertyChanged(nameof(this.SelectedObjectName));
				this.UpdateModifiedScreen();
				return;
			}
			if (targetName == this.ActualName)
			{
				this.UpdateModifiedScreen();
			}
		}
		/// <summary>
		/// An undefined selection is compared against the new name, so renaming any object to the
		/// missing name restores it. A defined selection follows its object only when the old name
		/// matches. Example: selection "Pump1", renamed from Pump1 to Pump2, becomes "Pump2" if
		/// Objects holds Pump2.
		/// </summary>
		protected virtual void UpdateSourceOnRenameInternal(string newName, string oldName)
		{
			if (this.IsUndefined)
			{
				this.UpdateSelectedObjectName(newName, newName);
				return;
			}
			this.UpdateSelectedObjectName(newName, oldName);
		}
		protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
		{
			base.ValidateInternal(ref errors);
			// Reading SelectedObjectName here refreshes the marker first, so both checks reflect
			// the current Objects.
			bool isSelectedObjectNameNullOrEmpty = string.IsNullOrEmpty(SelectedObjectName);
			if (isSelectedObjectNameNullOrEmpty)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOTSELECTEDOBJECT"));
			}
			else 
			{
				bool hasUndefinedMarker = SelectedObjectName.Contains("[undefined]");
				if (hasUndefinedMarker)
				{
					errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_UNDEFINEDSELECTION"));
				}
			}
		}	
		protected virtual bool IsInvalidSelectedObjectName(string objectName)
		{
			// Exact name match against the current Objects, run by the SelectedObjectName getter
			// on every read of a non-empty name.
			return !this.Objects.Any((IPropertyObject x) => x.Name == objectName);
		}	
		protected void UpdateModifiedScreen()
		{
			// Marks the containing screen as modified with the generator helper, then revalidates
			// so errors follow each selection change.
			ScreenGeneratorHelper.Instance.AddModifiedScreen(RootScreen);
			ValidateAll();
		}
		#endregion	   
		
		#region Private Methods		
        private void InitializeEvent()
        {
            // Called from both constructors and from InitializeSubscription. It overwrites the
            // stored tokens, so existing subscriptions must go through UnsubscribeEvents first to
            // remain releasable.
            nameChangeToken	= ServiceEventHandler?.Subscribe<T1>(x => UpdateSourceOnRename(x));
            deleteToken	= ServiceEventHandler?.Subscribe<T2>(x => UpdateSourceOnRemove(x));
        }
		private void IterateAndUpdateOnSourceRemove(IList<IPropertyObject> propertyObjects)
		{
			if (propertyObjects == null || propertyObjects.Count <= 0)
			{
				return;
			}
			foreach (IPropertyObject current in propertyObjects)
			{
				UpdateSourceOnRemoveInternal(current.Name);
				IterateAndUpdateOnSourceRemove(current.PropertyObjects);
			}
		}
		private void IterateAndUpdateOnSourceRename(IList<IPropertyObject> propertyObjects)
		{
			if (propertyObjects == null || propertyObjects.Count <= 0)
			{
				return;
			}
			foreach (IPropertyObject current in propertyObjects)
			{
				// A null old name means UpdateSelectedObjectName can only revive an undefined
				// match or refresh the screen on an existing match; it never follows a rename.
				UpdateSourceOnRenameInternal(current.Name, null);
				IterateAndUpdateOnSourceRename(current.PropertyObjects);
			}
		}
		private void UpdateSelectedObjectName(string newName, string compare)
		{
			if (this.selectedObjectName == null)
			{
				return;
			}
			if (this.ActualName == compare)
			{
				// The new name is taken only if an object with it exists; otherwise the stored
				// value, including any prefix, is kept. The change is raised either way.
				this.selectedObjectName = (this.Objects.FirstOrDefault((IPropertyObject x) => x.Name == newName)?.Name ?? this.selectedObjectName);
				this.RaiseSelectedObjectNameChangedNoStack();
			}
			// A null compare comes only from the tree walk, where a matching name only needs the
			// screen refreshed.
			if (compare == null && this.ActualName == newName)
			{
				this.UpdateModifiedScreen();
			}
		}			
        #endregion
    }
}
