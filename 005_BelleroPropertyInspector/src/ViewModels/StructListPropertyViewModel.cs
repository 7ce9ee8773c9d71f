/*
 * Presents a list-valued property as a collection of child view models, one for each element of
 * the property's ListValue. Construction sets up the two paging commands, then calls Initialize,
 * which runs RebuildItems to dispose every child and create a new one for each element. Property
 * change notifications go through UpdateItems and BuildDifferenceItems instead, which only add or
 * remove children at the tail so the child count matches the list's new count. A build counter,
 * raised by BeginBuild and lowered by EndBuild, stops builds from nesting, and EndBuild records
 * CountOfItemsBuilt for later diffs to compare against. Edits to Count or Value push an undo entry
 * and may swap Property for a clone through UpdatePropertyAndValue.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;

using WPFLocalizeExtension.Extensions;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Globalization;

namespace Bellero.PropertyInspector.ViewModels
{
	public class StructListPropertyViewModel : AbstractPropertyViewModel, IPropertyViewModelCollection
	{
		/// <summary>
		/// Page size for CalculateTotalPagesCount; for example, 120 values give ceil(120 / 50) = 3
		/// pages.
		/// </summary>
		protected const int MaxItemsPerPage = 50;

		/// <summary>
		/// Handed to every child through GetChildMetadata; stays null when no root metadata is
		/// given, so the children then get null metadata.
		/// </summary>
		private readonly PropertyInspectorMetadata _childMetadata;

		private bool _canGoNext;
		private bool _canGoPrevious;
		/// <summary>
		/// Starts at 0, while the setter accepts only values from 1 to TotalPagesCount.
		/// </summary>
		private int _currentPageIndex;
		private bool _isBindingChildren;
		private int _totalPagesCount;
		/// <summary>
		/// Depth of BeginBuild/EndBuild nesting; any value above zero makes IsItemsBuilding true,
		/// which blocks RebuildItems and BuildDifferenceItems.
		/// </summary>
		private int _buildCount;

		/// <summary>
		/// Passes updateFavoriteAndBindingTypes as true and no child metadata, so the child
		/// metadata is derived from the root's Children.
		/// </summary>
		public StructListPropertyViewModel(
							IProperty property,
							IUndoRedoGroup undoGroup,
							IPropertyObject graphicObj,
							IScreenFocusManager focusManager,
							IFactoryAggregator factoryAggregator,
							ITargetService targetService,
							IPropertyMarkerContainer propertyMarkerContainer,
							IUnityContainer unityContainer,
							PropertyInspectorMetadata rootMetadata = null,
							Dictionary<string, object> initializationParameters = null
							)
					: this(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata, null, initializationParameters, true)
		{ }
		/// <summary>
		/// One child view model per element built; ClearItems and RemoveItemAt dispose each child
		/// as it leaves this collection.
		/// </summary>
		public ObservableCollection<AbstractPropertyViewModel> Items { get; set; } = new ObservableCollection<AbstractPropertyViewModel>();
		protected StructListPropertyViewModel(IProperty property,
												IUndoRedoGroup undoGroup,
												IPropertyObject graphicObj,
												IScreenFocusManager focusManager,
												IFactoryAggregator factoryAggregator,
												ITargetService targetService,
												IPropertyMarkerContainer propertyMarkerContainer,
												IUnityContainer unityContainer,
												PropertyInspectorMetadata rootMetadata,
												PropertyInspectorMetadata childMetadata,
												Dictionary<string, object> initializationParameters,
												bool updateFavoriteAndBindingTypes = false
											 )
			: base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
		{
			UIMetadata = rootMetadata;

			if (rootMetadata != null)
			{
				// A new child metadata object shares only the root's Children, so children inherit
				// no other root setting apart from SupportedBindingTypes, which may be copied
				// below.
				_childMetadata = childMetadata ?? new PropertyInspectorMetadata { Children = rootMetadata.Children };
			}

			if (updateFavoriteAndBindingTypes)
			{
				if (!string.IsNullOrEmpty(rootMetadata?.SupportedBindingTypes))
				{
					// Binding types are copied from the root only when the child metadata has none
					// of its own.
					if (_childMetadata != null && string.IsNullOrEmpty(_childMetadata.SupportedBindingTypes))
					{
						_childMetadata.SupportedBindingTypes = rootMetadata.SupportedBindingTypes;
					}
				}

				// Only a property of type "List" can be made a favourite; a null property gives
				// false.
				IsFavoriteEnabled = property?.Type == "List";
			}
			else
			{
				IsFavoriteEnabled = false;
			}

			// Initialize is virtual and runs inside this constructor, so an override executes
			// before a derived class's constructor body has run.
			InitializeCommands();
			Initialize(initializationParameters);
		}

		#region Ctor for FavoriteMenu
		/// <summary>
		/// Takes no factories and no property marker container, and resolves the undo group from
		/// the Unity container only when one is given; no metadata is set, so child metadata stays
		/// null.
		/// </summary>
		protected StructListPropertyViewModel(
							IProperty property,
							IPropertyObject graphicObj,
							ITargetService targetService,
							IUnityContainer unityContainer,
							IScreenFocusManager focusManager = null
							)
			:base(
				 property,
						unityContainer == null ? null : unityContainer.Resolve<IUndoRedoGroup>(),
						graphicObj,
						focusManager,
						null,
						targetService,
						null, 
						unityContainer
				 )
		{
			IsFavoriteEnabled = false;
			InitializeCommands();
			Initialize(null);
		}
		#endregion

		#region EventHandlers
		public event EventHandler CountUpdated;
		public event EventHandler PropertyValueChanged;
		#endregion
		#region Public Properties
		public virtual bool CanGoNext
		{
			get { return _canGoNext; }
			private set
			{
				// PropertyValueChanged is raised on every assignment, even when SetProperty finds
				// the value unchanged.
				SetProperty(ref _canGoNext, value, nameof(CanGoNext));
				OnPropertyValueChanged();
			}
		}
		public virtual bool CanGoPrevious
		{
			get { return _canGoPrevious; }
			private set
			{
				SetProperty(ref _canGoPrevious, value, nameof(CanGoPrevious));
				OnPropertyValueChanged();
			}
		}
		public virtual int Count
		{
			// Requires Property.Value to be a ListValue, since GetPropertyValue returns null
			// otherwise.
			get { return GetPropertyValue().Count; }
			set
			{
				if (ValidateCount(value))
				{
					UpdatePropertyAndValue(null); // restoring original property to update default values
					var oldValue = GetPropertyValue().Count;

					// Writes to the ListValue of the current Property, which may already be a
					// clone after the call above.
					GetPropertyValue().Count = value;
					var newValue = value;

					GraphicObject.Properties.UpdateDefaults(Property);
					UpdatePropertyAndValue(Property.Value); // set back the modified property value

					// The focus manager's undo hook takes precedence; otherwise a command holding
					// both counts' value data goes on the undo group, if there is one.
					if (FocusManager?.UpdateUndoStack != null)
						FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
					else
						UndoGroup?.Push(new Infrastructure.Helpers.CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager));

					OnPropertyChanged(nameof(Count));
				}
			}
		}

		public virtual int CurrentPageIndex
		{
			get
			{
				return _currentPageIndex;
			}
			set
			{
				// Out-of-range pages are ignored without notice; for example, with 3 pages,
				// assigning 4 leaves the index unchanged.
				if (value < 1 || value > TotalPagesCount)
					return;

				// Children are rebuilt only when pagination is shown and the stored index actually
				// changed.
				if (ShowPaginationControl && SetProperty(ref _currentPageIndex, value, nameof(CurrentPageIndex)))
				{
					OnPropertyValueChanged();
					RebuildItems();
				}
			}
		}
		public override bool IsBindingChildren
		{
			get { return _isBindingChildren; }
			set
			{
				SetProperty(ref _isBindingChildren, value, nameof(IsBindingChildren));
			}
		}
		public override bool IsListProperty
		{
			get { return true; }
		}
		public override bool IsPropertyVisible
		{
			get
			{
				return base.IsPropertyVisible;
			}
			set
			{
				base.IsPropertyVisible = value;
				OnPropertyValueChanged();
			}
		}
		public virtual int MaximumCount
		{
			// The Count setter rejects anything above this, so 100 is accepted and 101 is not.
			get { return 100; }
		}

		/// <summary>
		/// Element count at the end of the last build or count update; BuildDifferenceItems
		/// compares against it to choose between adding and removing children.
		/// </summary>
		public int CountOfItemsBuilt { get; private set; }
		public virtual DelegateCommand ShowNextItemsCommand { get; private set; }
		public virtual bool ShowPaginationControl
		{
			get { return false; }
		}
		public virtual DelegateCommand ShowPreviousItemsCommand { get; private set; }
		public virtual int TotalPagesCount
		{
			get
			{
				return _totalPagesCount;
			}
			private set
			{
				SetProperty(ref _totalPagesCount, value, nameof(TotalPagesCount));
			}
		}
		public override IPropertyValue Value
		{
			get
			{
				return Property.Value;
			}
			set
			{
				if (!Equals(Property.Value, value))
				{
					// The undo entry captures the old Property.Value, so it must be recorded
					// before the property is cloned and reassigned below.
					if (FocusManager?.UpdateUndoStack != null)
						FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), Property.Value, value);
					else
						UndoGroup.Push(new Infrastructure.Helpers.CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), Property.Value.GetValueData(), value.GetValueData(), FocusManager));
					UpdatePropertyAndValue(value);
					// Assigned after UpdatePropertyAndValue, so the value lands on the clone if
					// one was made.
					Property.Value = value;

					OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
				}
			}
		}
		#endregion

		#region Internal Properties
		protected bool IsItemsBuilding
		{
			get { return _buildCount > 0; }
		}
		#endregion

		#region Public Methods
		public bool ValidateCount(int newCount)
		{
			if (newCount > MaximumCount)
				return false;

			return true;
		}
		#endregion
		#region Protected Methods
		protected virtual void Initialize(Dictionary<string, object> initializationParameters)
		{
			RebuildItems();
		}
		#endregion

		public override IEnumerable GetErrors(string propertyName)
		{
			if (propertyName == nameof(Count))
			{
				// Aggregate puts each later name in front of the joined result, which reverses the
				// sequence: names a, b, c give "c.b.a"; TrimStart drops leading dots left by empty
				// names.
				var fullName = Property.AncestorsAndSelf()
													.Select(x => x.Name)
													.Aggregate((s, ss) => ss + "." + s)
													.TrimStart(".".ToCharArray());

				// Yields errors only if the target object implements INotifyDataErrorInfo, and
				// null otherwise.
				return (TargetObject as INotifyDataErrorInfo)?.GetErrors(fullName);
			}

			return null;
		}
		public override int IndexOf(IListPropertyInfo viewModel)
		{
			// Returns -1 for any other type and for view models that are not among the built
			// children.
			if (!(viewModel is AbstractPropertyViewModel abstractViewModel)) return -1;

			return Items.IndexOf(abstractViewModel);
		}
		public void RaiseBaseOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Lets the OnPropertyChanged override below forward to the base handler before it
			// syncs the children.
			base.OnPropertyChanged(sender, e);
		}
		public override void UpdateItemsOnLanguageChange()
		{
			Items.ForEach((item) =>
			{
				UpdateDisplayText(item);

				// Nested items are refreshed only for struct children; other children only get
				// their display text updated here.
				if (item is StructPropertyViewModel structItem)
				{
					var innerItems = structItem.Items;
					if (innerItems.Count > 0)
					{
						UpdateLocalizationItems(innerItems);
					}
				}
			});
		}
		#region Protected Methods
		protected void BeginBuild()
		{
			_buildCount++;
			// Pagination is recomputed before building so that it reflects the list's current
			// count.
			UpdatePaginationControls();
		}
		protected void EndBuild()
		{
			// Recorded before the counter drops, so the next diff starts from this build's count.
			CountOfItemsBuilt = GetPropertyValueCount();
			_buildCount--;
		}
		protected internal void RebuildItems()
		{
			// A notification raised while a build is running cannot start a second build; the
			// finally block keeps the counter balanced if BuildItems throws.
			if (IsItemsBuilding)
				return;

			try
			{
				BeginBuild();
				BuildItems();
			}
			finally
			{
				EndBuild();
			}
		}
		/// <summary>
		/// Disposes every child, then creates one per element; if the value is not a list, Items
		/// stays empty and no change notifications are raised.
		/// </summary>
		protected virtual void BuildItems()
		{
			ClearItems();
			var propertyValues = GetPropertyValue()?.Contents;
			if (propertyValues != null)
			{
				CreateChildViewModels(propertyValues);

				OnItemsChanged();
			}
		}
		protected void ClearItems()
		{
			Items.ForEach(DisposeItem);
			Items.Clear();
		}

		protected void RemoveItemAt(int index)
		{
			var item = Items[index];
			DisposeItem(item);
			Items.RemoveAt(index);
		}

		protected void DisposeItem(AbstractPropertyViewModel item)
		{
			item.Dispose();
		}
		protected IProperty ClonedProperty(IProperty property, IPropertyValue newValue, ref bool canBuildItems)
		{
			var clone = property.CheckAndClone(property, newValue);

			// The flag is set only when CheckAndClone returns a different object; otherwise the
			// caller's value is left untouched.
			if (!Equals(property, clone))
				canBuildItems = true;

			return clone;
		}
		protected void CreateChildViewModels(IEnumerable<IPropertyValue> propertyValues)
		{
			foreach(var value in propertyValues)
			{
				CreateAndAddChildPropertyViewModel(CreateProperty(value), value);
			}
		}

		protected virtual AbstractPropertyViewModel CreateAndAddChildPropertyViewModel(IProperty property, IPropertyValue propertyValue)
		{
			var viewModel = CreateChildViewModel(property, propertyValue);

			Items.Add(viewModel);

			UpdateDisplayText(viewModel);

			return viewModel;
		}
		protected AbstractPropertyViewModel CreateChildViewModel(IProperty property, IPropertyValue propertyValue)
		{
			var viewModelCreated = BuildChildItems(
															property,
															UndoGroup,
															GraphicObject,
															FocusManager,
															Factories,
															TargetService,
															PropertyMarkerContainer,
															UnityContainer,
															GetChildMetadata(propertyValue));

			viewModelCreated.ParentViewModel = this;
			viewModelCreated.IsFavoriteEnabled = false;

			return viewModelCreated;
		}

		protected virtual void UpdateDisplayText(AbstractPropertyViewModel propertyViewModel)
		{
			var displayText = DisplayText(propertyViewModel);

			propertyViewModel.SetDisplayText(displayText);
		}
		protected virtual PropertyInspectorMetadata GetChildMetadata(IPropertyValue propertyValue)
		{
			return _childMetadata;
		}
		protected virtual IProperty CreateProperty(IPropertyValue value, int? number = null)
		{
			// Children are named by their position in invariant digits, by default the next slot
			// in Items; for example, with 3 children built, the new one is named "3".
			var index = number ?? Items.Count;
			var name = index.ToString(CultureInfo.InvariantCulture);

			return new Property(name)
			{
				Type = "Struct",
				Value = value,
				Parent = Property
			};

		}

		protected virtual void DecreaseItems()
		{
			// Removes children from the end, disposing each, until Items.Count equals the list
			// count; for example, 5 children and a 3-element list remove indices 4 and then 3.
			if (Property?.Value is ListValue arrayValue)
			{
				while (Items.Count > arrayValue.Count)
					RemoveItemAt(Items.Count - 1);
			}
		}

		protected virtual string DisplayText(IProperty prop)
		{
			const string resourceKey = "PI_ITEM";

			var firstItem = Items.FirstOrDefault();
			string resourceKeyFromMeta = firstItem?.UIMetadata?.ChildPropertyResourceKey;

			// The key comes from this view model's metadata first, then from the first child's
			// metadata, and falls back to "PI_ITEM".
			var controlLabel = resourceKey;
			if (!string.IsNullOrEmpty(UIMetadata?.ChildPropertyResourceKey))
			{
				controlLabel = UIMetadata.ChildPropertyResourceKey;
			}
			else if (!string.IsNullOrEmpty(resourceKeyFromMeta))
			{
				controlLabel = resourceKeyFromMeta;
			}

			// If no localized text is found, "Item" is used, followed by the child's name, as in
			// "Item 2".
			string stringValue = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + controlLabel) ?? "Item";
			return string.Format(CultureInfo.InvariantCulture, stringValue + " {0}", prop.Name);
		}
		protected override void Dispose(bool disposing)
		{
			// Children are disposed only on the disposing path; on the other path nothing runs,
			// the base included.
			if (!disposing)
				return;

			ClearItems();

			base.Dispose(true);
		}
		protected virtual ListValue GetPropertyValue()
		{
			// Returns null when the value is not a ListValue.
			return Property.Value as ListValue;
		}
		protected virtual void IncreaseItems()
		{
			// Creates children only for elements beyond those already in Items, so existing
			// children keep their state.
			if (Property.Value is ListValue arrayValue)
				CreateChildViewModels(arrayValue.Contents.SkipConsiderList(Items.Count));
		}
		protected virtual void OnCountUpdated()
		{
			CountOfItemsBuilt = GetPropertyValueCount();
			UpdatePaginationControls();
			CountUpdated?.Invoke(this, null);
		}
		protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaiseBaseOnPropertyChanged(sender, e);
			var currentItemCount = Items.Count;
			// After syncing, only property children from the old item count onward are checked for
			// data binding, and only if items were added.
			UpdateItems();
			if (Items.Count > currentItemCount)
			{
				UpdateBindingState(currentItemCount);
			}
		}
		protected virtual void OnPropertyValueChanged()
		{
			PropertyValueChanged?.Invoke(this, null);
		}
		void ShowNextStates()
		{
			CurrentPageIndex++;
		}

		void ShowPreviousStates()
		{
			CurrentPageIndex--;
		}

		protected void UpdateLocalizationItems(ObservableCollection<AbstractPropertyViewModel> newItems)
		{
			foreach (var item in newItems)
			{
				item.OnLocalizationChanged();

				if (item is StructPropertyViewModel structItem)
				{
					var innerItems = structItem.Items;

					if (innerItems.Count > 0)
					{
						UpdateLocalizationItems(innerItems);
					}
				}
				else
				{
					item.UpdateItemsOnLanguageChange();
				}
			}
		}
		protected override void UpdatePropertyAndValue(IPropertyValue newValue = null)
		{

			var property = Property;

			// Without a CheckAndClone delegate, only the default properties are refreshed.
			if (property == null || property.CheckAndClone == null)
			{
				RefreshDefaultProperties();
			}

			if (property != null && property.CheckAndClone != null)
			{
				var canBuildItems = false;

				// Property may be replaced by a clone here; children are rebuilt only when a new
				// object came back.
				Property = ClonedProperty(property, newValue, ref canBuildItems);

				if (ParentViewModel != null)
				{
					if (Property?.Parent != null)
					{
						// The parent view model's UpdateParent callback is handed the clone's
						// parent, if both exist.
						ParentViewModel.UpdateParent?.Invoke(Property.Parent);
					}

				}

				if (canBuildItems)
					RebuildItems();
			}
		}
		#endregion

		#region Private Methods
		private void BuildDifferenceItems()
		{
			if (IsItemsBuilding)
				return;

			// With no children built yet, nothing is diffed; a full RebuildItems must come first.
			if (Items.Count == 0)
			{
				return;
			}

			var newCount = GetPropertyValueCount();
			var currentCount = CountOfItemsBuilt;

			if (newCount == currentCount)
				return;

			UpdatePaginationControls();

			// When pages are shown and the list has shrunk so the current page is past the end,
			// the index jumps to the last page, whose setter rebuilds everything, so the
			// incremental path is skipped.
			if (ShowPaginationControl && newCount < currentCount)
			{
				// clamp page index
				if (CurrentPageIndex > TotalPagesCount)
				{
					CurrentPageIndex = TotalPagesCount;
					return;
				}
			}

			try
			{
				BeginBuild();

				if (currentCount < newCount)
				{
					IncreaseItems();
				}
				else
				{
					DecreaseItems();
				}
			}
			finally
			{
				EndBuild();
			}

			// Raised after EndBuild, so handlers already see IsItemsBuilding as false.
			OnItemsChanged();
		}

		void InitializeCommands()
		{
			ShowPreviousItemsCommand = new DelegateCommand(ShowPreviousStates);
			ShowNextItemsCommand = new DelegateCommand(ShowNextStates);
		}
		/// <summary>
		/// For each data-bound child from startIndex onward, marks the list as binding children and
		/// synchronizes that binding with the target service and Root; nothing here sets the flag
		/// back to false.
		/// </summary>
		protected void UpdateBindingState(int startIndex = 0)
		{
			// check if new props are data bound, if so set IsBindingChildren true
			Property.Children.SkipConsiderList(startIndex)
				.OfType<IBindableProperty>()
				.Where(p => p.IsDataBound)
				.ForEach(p =>
				{
					IsBindingChildren = true;
					BindingOperations.Synchronize(p, TargetService, Root);
				});
		}
		protected virtual bool UpdateItems()
		{
			BuildDifferenceItems();
			return true;
		}

		/// <summary>
		/// Raises changes for Items and Count, then refreshes CountOfItemsBuilt and pagination and
		/// raises CountUpdated.
		/// </summary>
		protected void OnItemsChanged()
		{
			OnPropertyChanged(nameof(Items));
			OnPropertyChanged(nameof(Count));

			OnCountUpdated();
		}

		int CalculateTotalPagesCount(int paramTotalPropertyCount)
		{
			// There is always at least one page: 0 or 50 values give 1, and 51 give 2.
			return Math.Max(1, (int)Math.Ceiling(paramTotalPropertyCount / (double)MaxItemsPerPage));
		}
		int GetPropertyValueCount()
		{
			// Counts by enumerating Contents, and gives zero when the value is not a list.
			return GetPropertyValue()?.Contents?.Count() ?? 0;
		}
		void UpdatePaginationControls()
		{
			// Does nothing unless pagination is shown; Previous is enabled past page 1, and Next
			// before the last page.
			if (!ShowPaginationControl)
				return;

			var newListValueCount = GetPropertyValueCount();

			TotalPagesCount = CalculateTotalPagesCount(newListValueCount);
			CanGoPrevious = CurrentPageIndex > 1;
			CanGoNext = CurrentPageIndex < TotalPagesCount;
		}
		#endregion
	}
}
