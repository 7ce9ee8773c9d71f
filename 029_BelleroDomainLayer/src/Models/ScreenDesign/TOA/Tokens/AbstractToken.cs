/*
 * Serves as the base for script blocks placed on a screen design. It holds each block's position,
 * comment and text state, raises change notifications that feed an undo stack, and turns itself
 * into a save dictionary or script text. Property setters go through SetProperty, which notifies
 * listeners and, unless the static loading flag is set, revalidates this token and the token above
 * it. Validation wraps each validator error as a block feedback item keyed by the binding ID, then
 * reconciles those items with the Errors collection. Whenever the set changes, it publishes an
 * error-state-changed event. Services come from the domain service locator and are cached in
 * fields after first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Services;
using Bellero.Infrastructure;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
	public abstract class AbstractToken : IToken, IDictionarySerializer, INotifyPropertyChanged, IDisposable, ITokenValidate
	{
		/// <summary>
		/// Changes to these properties raise a plain PropertyChanged event rather than one that
		/// carries old and new values. OnPropertyChanged merges this list with
		/// IgnoredUndoablePropertyNames.
		/// </summary>
		private static readonly IReadOnlyList<string> commonIgnoredUndoablePropertyNames = new List<string>
		{
			"Left",
			"Top",
			"IsCommentOpen",
			"Text",
			"IsCommentAdded"
		};

		/// <summary>
		/// An empty default returned by IgnoredUndoablePropertyNames; subclasses override that
		/// property to add their own names.
		/// </summary>
		private static readonly IReadOnlyList<string> ignoredUndoablePropertyNames = new List<string>();

		/// <summary>
		/// Static, so it is shared by every token. While it is true, SetProperty still stores and
		/// notifies but skips revalidation.
		/// </summary>
		public static bool IsLoading;

		private double _commentWidth;

		private bool _isCommentOpen;

		private ISupportedTokenCollection _supportedTokenCollection;

		private string _text;

		[NonSerialized]
		private IApplicationEnvService appService;

		private IEventPublisher eventPublisher;

		private double left;

		private ScriptNode rootNode;

		private IServiceEventHandler serviceEventHandler;

		[NonSerialized]
		private ITargetService targetService;

		private int tokenId;

		private double top;

		private IPropertyValidationManager validator;

		private bool _isCommentAdded = true;

		public AbstractToken()
		{
			SuppressStack = false;
		}

		/// <summary>
		/// Rebuilds a token from a dictionary shaped like GetCloneDictionary output, reading
		/// "ValidationID", "X", "Y" and "TokenId". Fields are set directly, so no change
		/// notification or validation fires during construction.
		/// </summary>
		public AbstractToken(TokenNode parentNode, IDictionary<string, object> data)
		{
			ValidationID = GetData("ValidationID", data);
			var point = GetPosition(data);
			left = point.X;
			top = point.Y;
			tokenId = GetTokenId(data);
			ParentNode = parentNode;
		}

		/// <summary>
		/// Builds a token from a parsed script node; ScriptNode returns that node, and ToScript
		/// renders it.
		/// </summary>
		public AbstractToken(TokenNode parentNode, ScriptNode node)
		{
			ParentNode = parentNode;
			rootNode = node;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public abstract bool IsTrigger { get; }

		public virtual bool HasError
		{
			get { return false; }
		}

		public virtual bool IsAllowedEmpty
		{
			get { return false; }
		}

		public virtual bool IsLocalOnly
		{
			get { return false; }
		}

		public double Left
		{
			get { return left; }
			set { SetProperty(ref left, value); }
		}

		public virtual string Name
		{
			// The default Name is the enum text of Type, and GetBindingID uses it as the first
			// part of the binding ID.
			get { return Type.ToString(); }
		}

		public virtual bool NeedSaveBindingData
		{
			get { return false; }
		}

		public TokenNode ParentNode { get; set; }

		public virtual ScriptNode ScriptNode
		{
			get { return rootNode; }
		}

		public bool SuppressStack { get; set; }

		public int TokenId
		{
			get { return tokenId; }
			set { tokenId = value; }
		}

		public double Top
		{
			get { return top; }
			set { SetProperty(ref top, value); }
		}

		public TokenTypes Type { get; set; }

		public string ValidationID { get; set; }

		protected IEventPublisher EventPublisher
		{
			// Resolution is lazy. If the locator's Default is null, the field stays null and
			// resolution is tried again on the next access.
			get { return eventPublisher ?? (eventPublisher = DomainServiceLocator.Default?.Resolve<IEventPublisher>()); }
		}

		protected virtual IReadOnlyList<string> IgnoredUndoablePropertyNames
		{
			get { return ignoredUndoablePropertyNames; }
		}

		protected IScreenModel RootScreen
		{
			// Walks to the topmost ancestor of the parent node and takes its Screen. The result is
			// null when the token has no parent node.
			get { return ParentNode?.Ancestors()?.LastOrDefault()?.Screen; }
		}

		protected IServiceEventHandler ServiceEventHandler
		{
			get { return serviceEventHandler ?? (serviceEventHandler = DomainServiceLocator.Default?.Resolve<IServiceEventHandler>()); }
		}

		protected IPropertyValidationManager Validator
		{
			get { return validator ?? (validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>()); }
		}

		/// <summary>
		/// Holds the feedback items currently attached to this token. ValidateErrors replaces its
		/// contents, and Clone hands the same list instance to the clone.
		/// </summary>
		protected ThreadSafeList<IFeedbackItem> Errors = new ThreadSafeList<IFeedbackItem>();

		public string FeedbackItemIdentifier
		{
			get
			{
				// For example, the Block type, a screen type "Main", screen id 3 and token id 7
				// give "Block_Main_3_7". The screen id falls back to 1 when there is no root
				// screen.
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", FeedbackItemType.Block, RootScreen?.Type, GetCurrentRootScreenId(), TokenId);
			}
		}

		public bool IsCommentAdded
		{
			get { return _isCommentAdded; }
			set { SetProperty(ref _isCommentAdded, value); }
		}

		public bool IsCommentOpen
		{
			get { return _isCommentOpen; }
			set { SetProperty(ref _isCommentOpen, value); }
		}

		public double CommentWidth
		{
			get { return _commentWidth; }
			set { SetProperty(ref _commentWidth, value); }
		}

		public string Text
		{
			get { return _text; }
			set { SetProperty(ref _text, value); }
		}

		protected IApplicationEnvService AppService
		{
			get { return appService ?? (appService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>()); }
		}

		protected ISupportedTokenCollection SupportedTokenCollection
		{
			get { return _supportedTokenCollection ?? (_supportedTokenCollection = DomainServiceLocator.Default.Resolve<ISupportedTokenCollection>()); }
		}

		protected ITargetService TargetService
		{
			get { return targetService ?? (targetService = DomainServiceLocator.Default.Resolve<ITargetService>()); }
		}

		public void ClearError()
		{
			// When nothing is held locally, first loads the items the target service already has
			// for this identifier. That gives the following empty update something to publish as
			// removed.
			if (!Errors.Any())
			{
				var modelResults = TargetService?.GetFeedbackItemsByModel(FeedbackItemType.Block, FeedbackItemIdentifier);
				if (modelResults != null && modelResults.Any()) {
					Errors.AddRange(modelResults);
				}
			}

			// An empty result list makes UpdateValidationResults publish the removal of every held
			// item and then clear Errors.
			UpdateValidationResults(new List<IFeedbackItem>());
		}

		public IToken Clone()
		{
			// The subclass copies its own state. Position is copied here through the setters, so
			// the clone raises change notifications and may revalidate unless IsLoading is set.
			var clone = CloneInternal();
			clone.Left = Left;
			clone.Top = Top;
			var cloneBase = clone as AbstractToken;
			if (cloneBase != null)
			{
				cloneBase.Errors = Errors;
			}

			return clone;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public virtual string GetBindingID()
		{
			var all = RootScreen?.RootOperations;
			// Finds the root operation whose flattened tree contains a node holding this token.
			var node = all?.FirstOrDefault(x => x.Flatten().Any(y => y.Token == this));
			if (node != null)
			{
				var index = all.IndexOf(node);
				// innerIndex is the position of ParentNode in that flattened sequence. For
				// example, an "If" token in the third root operation at flattened position 4
				// yields "If_2_4".
				var innerIndex = node.Flatten().Select((item, i) => new {Index = i, Value = item}).First(x => x.Value == ParentNode).Index;
				// Integral tokens get an empty binding ID even when found, so ValidateToken builds
				// no feedback items for them.
				if (Type.Equals(TokenTypes.Integral))
				{
					return string.Empty;
				}

				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", Name, index, innerIndex);
			}

			return string.Empty;
		}

		public virtual IDictionary<string, object> GetBindingSaveDictionary()
		{
			return new Dictionary<string, object>();
		}

		public IDictionary<string, object> GetCloneDictionary(bool needValidationID = true)
		{
			var cloneDictionary = new Dictionary<string, object>();
			// Also overwrites the ValidationID property as a side effect; passing false leaves it
			// empty.
			ValidationID = needValidationID ? GetValidationID() : string.Empty;
			cloneDictionary.Add("ValidationID", ValidationID);
			cloneDictionary.Add("X", Left);
			cloneDictionary.Add("Y", Top);
			cloneDictionary.Add("TokenId", TokenId);
			// The subclass appends its own keys after the common ones and receives the same flag.
			GetSaveDictionaryInternal(cloneDictionary, needValidationID);
			return cloneDictionary;
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			return GetCloneDictionary();
		}

		public virtual void HandleCloneChildren(TokenNode node, ref TokenNode parent)
		{
		}

		/// <summary>
		/// By default, removes the child's token and inserts an empty TokenNode at the same index,
		/// so the parent's other child slots keep their positions.
		/// </summary>
		public virtual void HandleDeleteChildren(TokenNode node, ref TokenNode parent, int index)
		{
			TOAHelper.RemoveChildToken(node);
			parent.InsertChild(index, new TokenNode());
		}

		public virtual string ToScript()
		{
			var tokenScript = ScriptNode?.ToString();
			return tokenScript ?? string.Empty;
		}

		public void UpdateErrors()
		{
			// Appends whatever the target service holds for this identifier. It then appends a
			// "Block does not support" error when this token's type name is missing from the
			// supported token tables.
			var modelResults = TargetService?.GetFeedbackItemsByModel(FeedbackItemType.Block, FeedbackItemIdentifier);
			if (modelResults != null && modelResults.Any())
			{
				Errors.AddRange(modelResults);
			}

			var result = CheckIfTriggerNodeExist();
			if (!result)
			{
				var errors = new List<IFeedbackItem>();
				ValidationID = GetValidationID();
				int roorScreenId = GetCurrentRootScreenId();
				string rootScreenType = RootScreen?.Type ?? string.Empty;
				var error = new ErrorIdentifier(ErrorLevels.Error, "Block does not support");
				errors.Add(new BlockFeedbackItem(error, ValidationID, roorScreenId, rootScreenType, TokenId));
				Errors.AddRange(errors);
			}
		}

		public void UpdateValidationResults(IEnumerable<IFeedbackItem> results)
		{
			// Four cases: both empty does nothing; only results present loads stored items first;
			// only Errors present publishes removal and clears; otherwise the sets are compared.
			if (!Errors.Any() && !results.Any())
			{
				return;
			}

			if (!Errors.Any() && results.Any()) {
				Errors.AddRange(TargetService.GetFeedbackItemsByModel(FeedbackItemType.Block, FeedbackItemIdentifier));
			}

			if (Errors.Any() && !results.Any()) {
				// Remove all
				EventPublisher?.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(Errors.ToArray(), results.ToArray())));
				Errors.Clear();
				return;
			}

			var errorCount = Errors.Count;
			var resultCount = results.Count();
			// Equal counts are compared after ordering by Identifier, using each item's equality.
			// For example, old [A, B] against equal new [B, A] raises no event, while differing
			// counts always replace.
			if (errorCount == resultCount) {
				var oldValues = Errors
					.OfType<IFeedbackItem>()
					.OrderBy(x => x.Identifier)
					.ToArray();
				var newValues = results
					.OfType<IFeedbackItem>()
					.OrderBy(x => x.Identifier)
					.ToArray();
				// Compare ItemIntentifiers
				if (!oldValues.SequenceEqual(newValues))
				{
					ValidateErrors(results);
				}
			}
			else
			{
				ValidateErrors(results);
			}
		}

		public void UpdateValidationScreenId()
		{
			// Restamps every held item with the current root screen id, or with 1 when there is no
			// root screen.
			foreach (var blockFeedbackItem in Errors.Cast<BlockFeedbackItem>())
			{
				blockFeedbackItem.ScreenId = GetCurrentRootScreenId();
			}
		}

		public bool Validate(bool isBuild = true, ErrorLevels? filter = null)
		{
			var screen = RootScreen;
			// Reports valid without checking when the token id is below 1, CanValidateModel is
			// false, there is no root screen, or the screen is not loaded and is not
			// "GlobalScripts".
			if (this.TokenId < 1 || !this.CanValidateModel() || ((screen != null && screen.IsLoaded == false && screen?.Type != "GlobalScripts") || RootScreen == null))
			{
				return true;
			}

			// During builds, when nothing is held locally, stored items are loaded so that
			// ValidateToken's reconciliation compares against them.
			if (isBuild && !Errors.Any()) {
				// load previous errors
				var errors = TargetService.GetFeedbackItemsByModel(FeedbackItemType.Block, FeedbackItemIdentifier);
				if (errors.Any()) {
					Errors.AddRange(errors);
				}
			}

			var result = this.ValidateToken();
			// With a filter, only errors at that level count. For example, filtering on Error when
			// only warnings exist returns true.
			if (filter != null)
			{
				return !result.Any(x => x.Level == filter);
			}

			return !result.Any();
		}

		public void ValidateAll()
		{
			// Revalidates this token and then the token of the parent node's parent, so a change
			// here also refreshes the enclosing block's feedback.
			this.Validate(false);
			if (ParentNode != null && ParentNode.Parent != null)
			{
				var parent = ParentNode.Parent.ToTokenNode();
				parent?.Token?.Validate(false);
			}
		}

		public IEnumerable<ErrorIdentifier> ValidateBlock()
		{
			IList<ErrorIdentifier> errors = new List<ErrorIdentifier>();
			// A token with no root screen, or whose id no longer appears under the screen's root
			// operations, reports no errors.
			if (IsRemoved())
			{
				return errors;
			}

			// ValidateInternal runs only after the connection check passes.
			if (ValidateConnection(ref errors))
			{
				ValidateInternal(ref errors);
			}

			return errors;
		}

		public IEnumerable<ErrorIdentifier> ValidateToken()
		{
			var results = Validator?.Validate(this);
			var errs = new List<IFeedbackItem>();
			
			ValidationID = GetValidationID();
			int roorScreenId = GetCurrentRootScreenId();
			string rootScreenType = RootScreen?.Type ?? string.Empty;
			
			// Feedback items are built only for a non-empty validation ID. Otherwise errs stays
			// empty, and the update clears any held items.
			if (results.Any() && !string.IsNullOrEmpty(ValidationID))
			{
				results.ForEach(error => 
				{ 
					errs.Add(new BlockFeedbackItem(error, ValidationID, roorScreenId, rootScreenType, TokenId)); 
				});
			}

			// Reconciles the held feedback, then returns the raw validator errors regardless.
			UpdateValidationResults(errs);
			return results;
		}

		/// <summary>
		/// Returns an empty string when the key is missing or its value is not a string.
		/// </summary>
		protected static string GetData(string key, IDictionary<string, object> data)
		{
			object value;
			if (data.TryGetValue(key, out value))
			{
				var result = value as string;
				if (result != null)
				{
					return result;
				}
			}

			return string.Empty;
		}

		protected static T GetData<T>(string key, IDictionary<string, object> data)
		{
			T result;
			if (!data.TryGetValue(key, out result))
			{
				return default(T);
			}

			return result;
		}

		protected abstract IToken CloneInternal();

		protected bool CanValidateModel()
		{
			var svc = AppService;
			if (!(svc != null && svc.ProjectState == ProjectStates.Loading) && !(svc != null && svc.ProjectState == ProjectStates.Saving))
			{
				return false;
			}

			return true;
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		protected virtual void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
		{
		}

		protected void OnPropertyChanged(string propertyName, object oldValue = null, object newValue = null, bool isImpacted = false)
		{
			// With no listeners, no event arguments are built.
			if (PropertyChanged == null)
			{
				return;
			}

			PropertyChangedEventArgs args;
			// Ignored names, or an active SuppressStack, produce plain arguments; all other names
			// carry old value, new value and the isImpacted flag.
			if (commonIgnoredUndoablePropertyNames.Union(IgnoredUndoablePropertyNames).Contains(propertyName) || SuppressStack)
			{
				args = new PropertyChangedEventArgs(propertyName);
			}
			else
			{
				args = new PropertyChangedWithValueEventArgs(propertyName, oldValue, newValue, isImpacted);
			}

			PropertyChanged(this, args);
		}

		protected bool SetProperty<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null, bool isImpacted = false)
		{
			// Uses object.Equals, so assigning an equal value skips notification and validation
			// and returns false.
			if (Equals(storage, value))
			{
				return false;
			}

			var oldValue = storage;
			storage = value;
			OnPropertyChanged(propertyName, oldValue, value, isImpacted);

			if (!IsLoading)
			{
				if ((oldValue != null && !oldValue.Equals(value)) || oldValue == null)
				{
					ValidateAll();
				}
			}

			return true;
		}

		protected virtual bool TypeMatchValidation(ref IList<ErrorIdentifier> errors)
		{
			// Runs only when no errors exist yet and the parent node has at least two children. It
			// compares the first two child tokens as left and right operands, and returns false in
			// every other case.
			if (errors.Count == 0 && ParentNode.Children.Count > 1)
			{
				var left = ParentNode.Children[0].ToTokenNode().Token;
				var right = ParentNode.Children[1].ToTokenNode().Token;
				TOAHelper.TypeMatchValidation(left, right, ref errors);
				return errors.Count == 0;
			}

			return false;
		}

		protected bool ValidateChildConnected(TokenNode childNode, ref IList<ErrorIdentifier> errors)
		{
			if (childNode == null || childNode.Token == null)
			{
				// A missing child node, or a node without a token, adds a not-connected error.
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOTCONNECTEDCHILD"));
				return false;
			}

			return true;
		}

		protected virtual bool ValidateConnection(ref IList<ErrorIdentifier> errors)
		{
			// When the parent node has children but no token, and the node above it has no token
			// either, the chain is top-level. A block that is first in such a chain gets a
			// not-connected warning. Any other block there counts as connected only if the chain
			// starts with a trigger token.
			var parent = ParentNode?.Parent;
			if (parent != null && parent.Children.Count > 0 && parent.ToTokenNode().Token == null)
			{
				if (parent.Parent?.ToTokenNode()?.Token == null)
				{
					if (parent.Children.First().ToTokenNode()?.Equals(ParentNode) ?? false)
					{
						errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTCONNECTED"));
						return false;
					}

					if (!(parent.Children.First().ToTokenNode()?.Token is AbstractTriggerToken))
					{
						return false;
					}
				}
			}
			
			return true;
		}

		protected virtual void ValidateInternal(ref IList<ErrorIdentifier> errors)
		{
		}

		protected virtual bool ValidateIntMax(int value, int max, string propertyName, ref IList<ErrorIdentifier> errors)
		{
			// For example, value 12 with max 10 adds the max-number error with the property name
			// and the limit, and returns false.
			if (max < value)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_MAX_NUMBER", propertyName, max));
				return false;
			}

			return true;
		}

		protected virtual bool ValidateIntMin(int value, int min, string propertyName, ref IList<ErrorIdentifier> errors)
		{
			if (value < min)
			{
				errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_MIN_NUMBER", propertyName, min));
				return false;
			}

			return true;
		}

		protected virtual bool ValidateIntRange(int value, int min, int max, string propertyName, ref IList<ErrorIdentifier> errors)
		{
			// The && short-circuits, so a failed minimum skips the maximum check and at most one
			// error is added.
			return ValidateIntMin(value, min, propertyName, ref errors) && ValidateIntMax(value, max, propertyName, ref errors);
		}

		private static Point GetPosition(IDictionary<string, object> data)
		{
			// A missing "X" or "Y" key leaves that coordinate at 0.
			Point position = default(Point);
			var left = 0d;
			var top = 0d;
			if (data.TryGetValue("X", out left))
			{
				position.X = left;
			}

			if (data.TryGetValue("Y", out top))
			{
				position.Y = top;
			}

			return position;
		}

		private bool CheckIfTriggerNodeExist()
		{
			var trigger = this.SupportedTokenCollection?.Trigger;
			var operation = this.SupportedTokenCollection?.Operation;
			// Trigger tokens are looked up in the trigger table and all others in the operation
			// table; a match is any entry whose dictionary has the Type name as a key. A trigger
			// token falls through to the operation table when the trigger table is null.
			if (trigger != null && this.IsTrigger)
			{
				foreach (var node in trigger)
				{
					var rs = node.Value as Dictionary<string, object>;
					if (rs.ContainsKey(this.Type.ToString()))
					{
						return true;
					}
				}
			}
			else if (operation != null)
			{
				foreach (var node in operation)
				{
					var rs = node.Value as Dictionary<string, object>;
					if (rs.ContainsKey(this.Type.ToString()))
					{
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Get current RootScreen's ID
		/// </summary>
		/// <returns>RootScreen's ID</returns>
		private int GetCurrentRootScreenId()
		{
			// Falls back to 1 when the token has no root screen.
			return RootScreen?.Id ?? 1;
		}

		private int GetTokenId(IDictionary<string, object> data)
		{
			object id = 0;
			if (data.TryGetValue("TokenId", out id))
			{
				// Parses the value's text with the current culture. A missing key gives 0, which
				// Validate treats as not validatable.
				return int.Parse(id.ToString(), CultureInfo.CurrentCulture);
			}

			return 0;
		}

		private string GetValidationID()
		{
			return GetBindingID();
		}

		private bool IsRemoved()
		{
			var screen = RootScreen;
			if (screen == null)
			{
				return true;
			}

			// Returns true unless some token node under the screen's root operations carries this
			// token's id; it also returns true when RootOperations is null.
			return screen.RootOperations?.SelectMany(x => x.Descendants(y => y.Children.OfType<TokenNode>()))
				.Any(x => x.Token?.TokenId == tokenId) != true;
		}

		private void ValidateErrors(IEnumerable<IFeedbackItem> results)
		{
			// Publishes the old and new sets before replacing the contents of Errors with the
			// results.
			EventPublisher?.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(Errors.ToArray(), results.ToArray())));
			Errors.Clear();
			Errors.AddRange(results);
		}
	}
}
