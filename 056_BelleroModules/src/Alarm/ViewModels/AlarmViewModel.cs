/*
 * Hosts the alarm editor document. It keeps one grid view model at a time, chosen by the selected
 * alarm condition type, and passes add, copy, paste, cut, delete, focus and undo/redo on to that
 * grid. Selection events from the event aggregator set the selected group and then the condition
 * type. Setting the condition type cleans up the current grid, has the factory build a new one,
 * gives it the group, loads its data and listens for its selection changes. Alarm add and remove
 * notifications from the target service's event handler go to whichever grid is current, and the
 * title follows the localization dictionary until Dispose detaches it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Alarm.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using Caliburn.Micro;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using DataLocation = Bellero.DomainLayer.Interface.DataLocation;
using IAlarmGroup = Bellero.DomainLayer.Interface.Models.Alarm.IAlarmGroup;
using ICommonAlarmGroup = Bellero.DomainLayer.Interface.Models.Alarm.ICommonAlarmGroup;
using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;
using IEventHandler = Bellero.DomainLayer.Interface.IEventHandler;
using IEventSubscriptionToken = Bellero.DomainLayer.Interface.IEventSubscriptionToken;
using IUniverseItem = Bellero.DomainLayer.Interface.Models.Universe.IUniverseItem;
using IUndoRedoStack = BRASANO.MiviTia.Interfaces.Internal.IUndoRedoStack;

namespace Bellero.Modules.Alarm.ViewModels
{
	using System.Collections.Generic;

	public sealed class AlarmViewModel : Screen, IDocument, ICopyPaste, IDelete, IFocusableView
	{
		#region Fields
		/// <summary>
		/// Model id that marks a group with no valid model; CanAdd rejects a selected group whose
		/// ModelId equals this.
		/// </summary>
		private const int InvalidID = -1;
		private readonly IEventAggregator eventAggregator;
		private readonly ITargetService resService;

		private IAlarmGridViewModel currentGridViewModel;
		private IDeleteGroup deleteGroup;
		private IAlarmGridViewModelFactory factory;
		private bool isSelected;
		private ICommonAlarmGroup selectedAlarmGroup;
		private AlarmConditionType selectedConditionType;
		private ISelectedObjectViewModel selectedObjectViewModel;
		/// <summary>
		/// Token for the AlarmServiceDataChangedArgs subscription made by RegisterForNotification
		/// and released by DeregisterFromNotification, separate from the two alarm tokens that
		/// Dispose releases.
		/// </summary>
		private IEventSubscriptionToken token;
		private IEventSubscriptionToken alarmsAddedToken;
		private IEventSubscriptionToken alarmsRemovedToken;
		private IUndoRedoFactory undoRedoFactory;
		private string displayName;
		private IUnityContainer unityContainer;

		private string id = string.Empty;

		#endregion

		#region Constructor

		public AlarmViewModel(ITargetService service,
									IEventAggregator eventAggregatorInstance,
									IAlarmGridViewModelFactory factory,
									ISelectedObjectViewModel selectedObjViewModel,
									IUndoRedoFactory undoRedoFactory)
		{
			resService = service;
			eventAggregator = eventAggregatorInstance;
			this.factory = factory;
			selectedObjectViewModel = selectedObjViewModel;
			this.undoRedoFactory = undoRedoFactory;
			// The container comes from application resources, not from the constructor. It must be
			// present before deleteGroup is resolved here and before SelectedConditionType passes
			// it to the factory.
			unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			deleteGroup = unityContainer.Resolve<IDeleteGroup>();
			InitializeEvents();

			// CanAdd checks CurrentGridViewModel for null, so this command may be queried before
			// SelectedConditionType has created a grid.
			AddCommand = new DelegateCommand(() => Add(), () => CanAdd);
			CopyCommand = new DelegateCommand(() => Copy(), () => CanCopy);
			// Paste is always enabled; its CanExecute never asks the grid.
			PasteCommand = new DelegateCommand(() => Paste(), () => true);

			LoadSubscriptions();
			Id = "ALARM_ALARMEDITOR";
			SetAlarmViewTitle();
			LocalizeDictionary.Instance.PropertyChanged += Instance_PropertyChanged;
			// Running the condition-type setter opens the editor on the All grid. It comes after
			// the commands exist because the setter attaches OnSelectedAlarmChanged, which raises
			// CopyCommand.
			SelectedConditionType = AlarmConditionType.All;
		}
		

		private void InitializeEvents()
		{
			// Deleting a group in the alarm universe can leave the open grid showing a group that
			// no longer exists; the handler cleans up the grid only when the ids match.
			eventAggregator.GetEvent<SyncAlarmUniverseAndEditorEvent>()?.Subscribe(e =>
			{
				SyncAlarmUniverseAndEditorOnAlarmGroupDelete(e);
			});

			// Each selection event carries a list of groups, and only the last one is used; a null
			// or empty list selects no group (null). The condition type is fixed per event, so
			// every selection rebuilds the grid through SelectedConditionType.
			eventAggregator.GetEvent<AllAlarmSelectEvent>()?.Subscribe(e => UpdateSelectedAlarmGroup(e?.LastOrDefault(), AlarmConditionType.All));

			eventAggregator.GetEvent<BoolAlarmSelectEvent>()?.Subscribe(e => UpdateSelectedAlarmGroup(e?.LastOrDefault(), AlarmConditionType.Bool));

			eventAggregator.GetEvent<LevelAlarmSelectEvent>()?.Subscribe(e => UpdateSelectedAlarmGroup(e?.LastOrDefault(), AlarmConditionType.Level));

			eventAggregator.GetEvent<OperationLogUniverseItemSelectEvent>()?.Subscribe(e => UpdateSelectedAlarmGroup(e?.LastOrDefault(), AlarmConditionType.OperationLog));

			eventAggregator.GetEvent<AlarmFeedbackSelectedEvent>()?.Subscribe(HandleAlarmFeedbackSelectedEvent);

			// Closing the project detaches and cleans the current grid, but CurrentGridViewModel
			// keeps its reference.
			eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe((e) =>
			{
				CleanUpCurrentViewModel();
			});

		}

		private void SyncAlarmUniverseAndEditorOnAlarmGroupDelete(IUniverseItem e)
		{
			var alarmUniverseItem = e as AlarmUniverseItem;
			// Only items of type Group are handled. The match compares the grid's selected GroupId
			// with the GroupId of the item's Parent, and if both sides are null the
			// null-conditional comparison also counts as equal.
			if (alarmUniverseItem != null && alarmUniverseItem.Type == AlarmConditionType.Group)
			{
				// If not null then check also if Id is same 
				if (CurrentGridViewModel != null)
				{
					if (CurrentGridViewModel.SelectedGroup?.GroupId == alarmUniverseItem.Parent?.GroupId)
					{
						CleanUpCurrentViewModel();
					}
				}
				
			}
		}

		private void LoadSubscriptions()
		{
			// Both handlers act on whichever grid is current when the event fires, not the grid
			// present at subscription time. If EventHandler is null, the token stays null and
			// Dispose skips it.
			alarmsAddedToken = resService.EventHandler?.Subscribe<AlarmsAddedEvent>(e =>
			{
				CurrentGridViewModel.OnAlarmsAdded(e);
			});

			alarmsRemovedToken = resService.EventHandler?.Subscribe<AlarmsRemovedEvent>(e =>
			{
				CurrentGridViewModel.OnAlarmsRemoved(e.EventArgs);
			});
		}

		/// <summary>
		/// Any property change on the localization dictionary rebuilds the title, so a new culture
		/// takes effect at once.
		/// </summary>
		private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SetAlarmViewTitle();
		}

		private void SetAlarmViewTitle()
		{
			// The resource key is the module's LocalizedStrings prefix plus the title constant.
			// DisplayName's setter raises nothing, so the notification is raised here by hand.
			this.DisplayName = LocExtension.GetLocalizedValue<string>("Bellero.Alarm.Localization:LocalizedStrings:" + Infrastructure.Constants.Localization.AlarmEditorTitle);
			NotifyOfPropertyChange("DisplayName");
		}
		#endregion Constructor

		#region Properties

		/// <summary>
		/// Every value of the AlarmType enum, built anew on each read.
		/// </summary>
		public static IEnumerable<AlarmType> AlarmTypes => Enum.GetValues(typeof(AlarmType)).OfType<AlarmType>();

		public DelegateCommand AddCommand { get; private set; }

		public DelegateCommand CopyCommand { get; private set; }

		public IAlarmGridViewModel CurrentGridViewModel
		{
			get
			{
				return currentGridViewModel;
			}

			set
			{
				currentGridViewModel = value;
				NotifyOfPropertyChange(() => CurrentGridViewModel);
			}
		}


		/// <summary>
		/// Backed by its own field, with a setter that raises no change notification;
		/// SetAlarmViewTitle raises it instead.
		/// </summary>
		public string DisplayName
		{
	        [CoverageExcludeAttribute]
			get { return displayName; }
			set { displayName = value; }
		}
		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				// Notifies only when the value really changes; id starts empty, so the first
				// non-empty assignment always notifies.
				if (!id.Equals(value))
				{
					id = value;
					NotifyOfPropertyChange(() => Id);
				}
			}
		}
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				if (!isSelected.Equals(value))
				{
					isSelected = value;
					NotifyOfPropertyChange(() => IsSelected);
				}
			}
		}

		public DelegateCommand PasteCommand { get; private set; }

		public ICommonAlarmGroup SelectedAlarmGroup
		{
			get
			{
				return selectedAlarmGroup;
			}

			set
			{
				selectedAlarmGroup = value;
				NotifyOfPropertyChange(() => SelectedAlarmGroup);
				// A new group can change the outcome of CanAdd, so the Add command asks again.
				AddCommand.RaiseCanExecuteChanged();
			}
		}

		public AlarmConditionType SelectedConditionType
		{
			get
			{
				return selectedConditionType;
			}
			// Every assignment, even of the same type, throws away the current grid and builds a
			// new one. The new grid receives the current SelectedAlarmGroup, so callers set the
			// group first. If the factory returns null, CurrentGridViewModel becomes null and the
			// steps below are skipped.
			set
			{
				selectedConditionType = value;

				// The old grid is unhooked and cleaned before it is replaced, so it stops sending
				// selection changes to this view model.
				CleanUpCurrentViewModel();
				CurrentGridViewModel = factory.Create(unityContainer, SelectedConditionType);
				if (CurrentGridViewModel != null)
				{
					// The as-cast hands null to the grid when the selected common group is not an
					// IAlarmGroup.
					CurrentGridViewModel.SetAlarmGroup(SelectedAlarmGroup as IAlarmGroup);
					CurrentGridViewModel.LoadData();
					CurrentGridViewModel.SelectedAlarmChanged += OnSelectedAlarmChanged;
				}
			}
		}
		#endregion

		#region Methods

		#region Add

		private bool CanAdd
		{
			get
			{
				// Adding needs a grid, a service that allows creating alarms, and a selected group
				// with a real model id that is not the all-alarms group, shown in a Bool or Level
				// grid. For example, the All grid, or a group with ModelId -1, leaves Add
				// disabled.
				var selectedAlarmGroupIsValid = CurrentGridViewModel?.SelectedGroup != null &&
												CurrentGridViewModel.SelectedGroup.ModelId != InvalidID;

				var isCurrentlySelectedGroupValid = CurrentGridViewModel?.SelectedGroup != null &&
													CurrentGridViewModel.SelectedGroup.GroupType != AlarmGroupType.AllAlarm;

				var alarmEditorIsOpen = CurrentGridViewModel != null &&
												resService.AlarmService.CanCreateAlarm && 
												selectedAlarmGroupIsValid && 
												isCurrentlySelectedGroupValid &&
												(CurrentGridViewModel is BoolAlarmGridViewModel || CurrentGridViewModel is LevelAlarmGridViewModel);

				return alarmEditorIsOpen;
			}
		}

		private void Add()
		{
			CurrentGridViewModel.Add();
			AddCommand.RaiseCanExecuteChanged();
			// The group name is read after the grid's Add, from the group the grid still has
			// selected, and is published with the current condition type and an empty string.
			eventAggregator.GetEvent<UpdateAlarmUniverseItem>()?.Publish(new Tuple<IEnumerable<string>, AlarmConditionType, string>(
				new List<string>() { CurrentGridViewModel.SelectedGroup.Name }, selectedConditionType, ""));
		}

		#endregion

		#region Remove

		/// <summary>
		/// Deletion depends on the grid's own CanRemove and is false when there is no grid.
		/// </summary>
		private bool CanRemove => CurrentGridViewModel != null && CurrentGridViewModel.CanRemove;

		private void Remove()
		{
			CurrentGridViewModel.Remove();
			// A removal can change whether a group can be deleted and whether alarms can be added,
			// so both commands check again.
			deleteGroup.CanExecuteChanged();
			AddCommand.RaiseCanExecuteChanged();
		}
		#endregion

		#region Copy
		public bool CanCopy
		{
			get
			{
				return CurrentGridViewModel != null && CurrentGridViewModel.CanCopy;
			}
		}

		public void Copy()
		{
			CurrentGridViewModel.Copy();
	    }

	    #endregion

	  #region Paste
		public bool CanPaste => CurrentGridViewModel.CanPaste;

		public void Paste()
		{
			CurrentGridViewModel.Paste();
			// Unlike Add, a missing selected group adds a null name to the list instead of
			// throwing.
			eventAggregator.GetEvent<UpdateAlarmUniverseItem>()?.Publish(new Tuple<IEnumerable<string>, AlarmConditionType, string>(
				new List<string>() { CurrentGridViewModel.SelectedGroup?.Name }, selectedConditionType, ""));
		}
		#endregion

		#region Cut
		public bool CanCut => CurrentGridViewModel.CanCut;
		#endregion

		#region Delete

		public bool CanDelete => CanRemove;
		#endregion
		/// <summary>
		/// Undo and redo use the stack of whichever grid is current when the property is read.
		/// </summary>
		public IUndoRedoStack UndoRedoStack => CurrentGridViewModel.UndoRedoStack;

		public void Cut()
		{
			CurrentGridViewModel.Cut();
		}

		public override Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
		{
			return base.CanCloseAsync(cancellationToken);
		}
		public void DeregisterFromNotification()
		{
			// Releases only the data-changed token; a second call does nothing because the token
			// is cleared.
			if (token != null)
			{
				resService.EventHandler.Unsubscribe(token);
				token.Dispose();
				token = null;
			}
		}

		public void Dispose()
		{
			// Detaches the localization handler and the two alarm tokens. Each token is cleared
			// after disposal, so a repeated call skips it.
			LocalizeDictionary.Instance.PropertyChanged -= Instance_PropertyChanged;
			if (alarmsAddedToken != null)
			{
				resService.EventHandler?.Unsubscribe(alarmsAddedToken);
				alarmsAddedToken.Dispose();
				alarmsAddedToken = null;
			}
			if (alarmsRemovedToken != null)
			{
				resService.EventHandler?.Unsubscribe(alarmsRemovedToken);
				alarmsRemovedToken.Dispose();
				alarmsRemovedToken = null;
			}
		}

		public IList<object> GetToolboxViewModels()
		{
			// Returns a new empty list on each call; this document adds no toolbox items.
			var toolboxviewmodels = new List<object>();
			return toolboxviewmodels;
		}

		public event EventHandler DocumentDataChanged;
		public void RegisterForNotification()
		{
			// Every AlarmServiceDataChangedArgs from the target service is passed on as
			// DocumentDataChanged with empty event args.
			token = resService.EventHandler.Subscribe<AlarmServiceDataChangedArgs>(args =>
			{
				DocumentDataChanged?.Invoke(this, new EventArgs());
			});
		}

	    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			await base.OnActivateAsync(cancellationToken);
			// When activated, the grid (if any) updates the variable names in the editor, then
			// AlarmViewActivated and a ScreenIDChangedEvent carrying 0 and the AlarmView item type
			// name are published.
			CurrentGridViewModel?.UpdateVariableNameInEditor();
			eventAggregator.GetEvent<AlarmViewActivated>()?.Publish(null);

		    eventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(new Tuple<int,string>(0,  ScreenDesignItemType.AlarmView.ToString()));
	    }

		protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
		{
			// Name editing in the selected object panel is turned back on at every deactivation,
			// before the base deactivation runs.
			selectedObjectViewModel.IsNameEditEnabled = true;
			await base.OnDeactivateAsync(close, cancellationToken);
			// Only a real close cleans up the grid; a plain deactivation keeps it for the next
			// activation.
			if (close)
			{
				CleanUpCurrentViewModel();

				if (undoRedoFactory != null)
				{
					var undoRedoStack = undoRedoFactory.GetUndoRedoStack(UndoableModule.Alarm,
						UndoRedoStackType.Default);
				}
				GC.Collect();
			}
		}

		private void CleanUpCurrentViewModel()
		{
			// Unhooks the selection handler before CleanUp. The field still points at the cleaned
			// grid until SelectedConditionType replaces it.
			if (CurrentGridViewModel != null)
			{
				CurrentGridViewModel.SelectedAlarmChanged -= OnSelectedAlarmChanged;
				CurrentGridViewModel.CleanUp();
			}
		}

		private void OnSelectedAlarmChanged(object sender, EventArgs e)
		{
			// A change of the selected alarm can change whether deleting and copying are possible,
			// so both commands check again.
			deleteGroup?.CanExecuteChanged();
			CopyCommand.RaiseCanExecuteChanged();
		}

		private void UpdateSelectedAlarmGroup(ICommonAlarmGroup e, AlarmConditionType conditionType)
		{
			// The group is set before the condition type because the type setter builds the new
			// grid with SelectedAlarmGroup.
			SelectedAlarmGroup = e;
			SelectedConditionType = conditionType;
			deleteGroup?.CanExecuteChanged();            
		}

		public void Delete()
		{
			this.Remove();
		}

		/// <summary>The handle alarm feedback selected event.</summary>
		/// <param name="_alarmData">The alarm data.</param>
		private void HandleAlarmFeedbackSelectedEvent(AlarmFeedbackSelectedEventArgs _alarmData)
		{
			// Passes the alarm id and property name from the feedback event to the current grid's
			// SetErrorAlarm.
			CurrentGridViewModel.SetErrorAlarm(_alarmData.AlarmID, _alarmData.PropertyName);
		}


		/// <summary>
		/// Focus goes to the grid only when it implements IFocusableView; otherwise nothing
		/// happens.
		/// </summary>
		public void Focus()
		{
			(CurrentGridViewModel as IFocusableView)?.Focus();
		}
		#endregion
	}
}
