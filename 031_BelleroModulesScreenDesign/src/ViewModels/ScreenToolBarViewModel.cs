namespace Bellero.Modules.ScreenDesign.ViewModels
{
	using System;
	using System.Collections.Specialized;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Media;
	using Bellero.DomainLayer.Interface;
	using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
	using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
	using Bellero.Infrastructure;
	using Bellero.Infrastructure.Constants;
	using Bellero.Infrastructure.Defines;
	using Bellero.Infrastructure.Events;
	using Bellero.Infrastructure.Helpers;
	using Bellero.Infrastructure.Interfaces;
	using Bellero.Infrastructure.Interfaces.Screens;
	using Bellero.Infrastructure.Interfaces.TOA;
	using Bellero.Modules.ScreenDesign.Events;
	using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;
	using Bellero.Modules.ScreenDesign.ViewModels.TOA;
	using Bellero.SharedInterfaces.Defines;
	using Bellero.SharedInterfaces.Interfaces;
	using Bellero.Utilities;
	using DomainLayer.Helpers.Extensions;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
	using Microsoft.Practices.Prism.Mvvm;
	using Microsoft.Practices.Prism.PubSubEvents;
	using Microsoft.Practices.Unity;
	using BRASANO.MiviTia.Defines;
	using BRASANO.MiviTia.Interfaces;
	using BRASANO.MiviTia.Interfaces.Internal;
	using WPFLocalizeExtension.Extensions;
	using Expression = System.Linq.Expressions.Expression;

	/// <summary>
	/// ScreenToolBarViewModel class.
	/// </summary>
	public sealed class ScreenToolBarViewModel : BindableBase, IDisposable, IScreenToolBarViewModel
	{
		#region Fields

		private Color gridColor = Colors.Green;
		private GridSettingViewModel _grdSettings;
		private int gridSize = 16;
		private bool gridType;
		private bool isGridValid;
		private bool isShownGrid;
		private bool isShownLayoutDummyLine = true;
		private Color layoutDummyLineColor = Colors.SkyBlue;
		private Color lineCursorColor = Colors.White;
		private bool rulerVisible = true;
		private ScreenTypes currentScreenType;
		private IFrontBackGroup frontBackGroup;
		private IGroupingGroup groupingGroup;
		private bool isGroupValid;
		private bool isTransformValid;
		private bool isDistributeValid;
		private bool isAlignValid;
		private IEventAggregator eventAggregator;
		private readonly SubscriptionToken navigationEventToken;
		private IScreenEditorViewModel screenEditorViewModel;
		private ISelectScreenInformation screenInformation;
		private ISelectedObjectViewModel selectedObjectViewModel;
		private IUndoRedoGroup undoGroup;
		private IZoomBarViewModel zoomBarViewModel;
		private string _commentButtonToolTip;

		private bool allCommentExpanded = false;
		#endregion
		/// <summary>
		/// Initializes a new instance of ScreenToolBarViewModel class.
		/// </summary>
		/// <param name="eventAggregator">an IEventAggregator object</param>
		/// <param name="undoGroup">an IUndoRedoGroup object</param>
		/// <param name="selectedObjectViewModel">an ISelectedObjectViewModel object</param>
		public ScreenToolBarViewModel(IEventAggregator eventAggregator, IUndoRedoGroup undoGroup, ISelectedObjectViewModel selectedObjectViewModel)
		{
			IUnityContainer unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			if (unityContainer != null)
			{
				frontBackGroup = unityContainer.Resolve<IFrontBackGroup>();
				if (frontBackGroup != null)
				{
					frontBackGroup.PropertyChanged += OnFrontBackGroupPropertyChanged;
				}

				groupingGroup = unityContainer.Resolve<IGroupingGroup>();
				if (groupingGroup != null)
				{
					groupingGroup.PropertyChanged += OnGroupingGroupPropertyChanged;
				}

				var screenDesignViewModel = unityContainer.Resolve<object>("ScreenDesignViewModel") as IScreenOperation;
				if (screenDesignViewModel != null)
				{
					ScreenInformation = screenDesignViewModel.ScreenInformation;
				}
			}

			CurrentScreenType = ScreenTypes.None;
			// The token is used in Dispose without a null check, so this event is expected to
			// exist.
			navigationEventToken = eventAggregator.GetEvent<NavigateToScreenViewEvent>()?.Subscribe(NavigateToScreen);
			this.eventAggregator = eventAggregator;
			this.selectedObjectViewModel = selectedObjectViewModel;
			this.undoGroup = undoGroup;
			// The container is used here without a null check, unlike the resolves above it. This
			// throws if the "IocContainer" resource is missing.
			_grdSettings = unityContainer.Resolve<object>(typeof(GridSettingViewModel).Name) as GridSettingViewModel;
			if (_grdSettings != null)
			{
				_grdSettings.GridSettingFun += GrdSettings_GridSettingFun;
				this.PopupRequest = _grdSettings.PopupRequest;
			}
			// The English text is used when the localization lookup returns null. The tooltip
			// starts as "show" because the expanded flag starts out false.
			_commentButtonToolTip = CommentButtonToolTip = LocExtension.GetLocalizedValue<String>(Localization.ScreenDesignLocalizationAssembly + "TXT_SHOW_ALL_COMMENTS") ?? "Show All Comments";

			InitializeCommands();
		}
		
		public String CommentButtonToolTip
		{
			get { return _commentButtonToolTip; }
			set { SetProperty(ref _commentButtonToolTip, value); }
		}
		#region Properties


		/// <summary>
		/// Gets or sets the value of AlignCommand property.
		/// </summary>
		public DelegateCommand<object> AlignCommand
		{
			get; private set;
		}

		public IBlockToaPanelViewModel BlockToaEditorViewModel { get; set; }

		/// <summary>
		/// Gets or sets the value of CurrentScreenType property.
		/// </summary>
		public ScreenTypes CurrentScreenType
		{
			get { return currentScreenType; }
			set
			{
				if (this.SetProperty(ref currentScreenType, value))
				{
					// This event is published only when the value actually changes, and it carries
					// both editors so that listeners can pick the active one. After that, the zoom
					// bar takes the scale from the newly active editor.
					eventAggregator.GetEvent<ScreenTypeChangedEvent>().Publish(new ScreenTypeChangedEventArgs(currentScreenType, ScreenEditorViewModel, BlockToaEditorViewModel));
					if (this.ZoomBarViewModel != null)
					{
						this.ZoomBarViewModel.CurrentScreenType = this.CurrentScreenType;
						this.SetScaleValue();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of DistributeCommand property.
		/// </summary>
		public DelegateCommand<object> DistributeCommand
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets the value of GridColor property.
		/// </summary>
		public Color GridColor
		{
			get
			{
				// This getter always reads from the screen information and overwrites the cached
				// field. The setter's SetProperty therefore compares against the live value, and a
				// null ScreenInformation throws here.
				gridColor = ScreenInformation.GridColor;
				return gridColor;
			}

			set
			{
				if (this.SetProperty(ref gridColor, value))
				{
					ScreenInformation.GridColor = gridColor;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of GridCommand property.
		/// </summary>
		public DelegateCommand<object> GridCommand
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets the value of GridSize property.
		/// </summary>
		public int GridSize
		{
			get { return gridSize; }
			set
			{
				if (this.SetProperty(ref gridSize, value))
				{
					// A single size value drives both grid axes, so a square grid is always
					// written.
					ScreenInformation.GridSizeX = gridSize;
					ScreenInformation.GridSizeY = gridSize;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of GridType property.
		/// </summary>
		public bool GridType
		{
			get { return gridType; }
			set
			{
				if (this.SetProperty(ref gridType, value))
				{
					ScreenInformation.GridIsLine = gridType;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of GroupCommand property.
		/// </summary>
		public DelegateCommand GroupCommand
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets the value of IsAlignValid property.
		/// </summary>
		public bool IsAlignValid
		{
			get { return isAlignValid; }
			set { SetProperty(ref isAlignValid, value); }
		}

		/// <summary>
		/// Gets or sets the value of IsDistributeValid property.
		/// </summary>
		public bool IsDistributeValid
		{
			get { return isDistributeValid; }
			set { SetProperty(ref isDistributeValid, value); }
		}

		/// <summary>
		/// Gets or sets the value of IsGridValid property.
		/// </summary>
		public bool IsGridValid
		{
			get { return isGridValid; }
			// This setter does not raise a change notification, so bindings do not see updates
			// made through it.
			set { isGridValid = value; }
		}

		/// <summary>
		/// Gets or sets the value of IsGroupValid property.
		/// </summary>
		public bool IsGroupValid
		{
			get { return isGroupValid; }
			set { SetProperty(ref isGroupValid, value); }
		}

		/// <summary>
		/// Gets or sets the value of IsShownGrid property.
		/// </summary>
		public bool IsShownGrid
		{
			get { return isShownGrid; }
			set
			{
				if (this.SetProperty(ref isShownGrid, value))
				{
					this.ShowGrid();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of IsShownLayoutDummyLine property.
		/// </summary>
		public bool IsShownLayoutDummyLine
		{
			get
			{
				return isShownLayoutDummyLine;
			}

			set
			{
				if (this.SetProperty(ref isShownLayoutDummyLine, value))
				{
					ScreenInformation.ShowLayoutDummyLine = isShownLayoutDummyLine;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of IsTransformValid property.
		/// </summary>
		public bool IsTransformValid
		{
			get { return isTransformValid; }
			set { SetProperty(ref isTransformValid, value); }
		}

		/// <summary>
		/// Gets or sets the value of LayoutDummyLineColor property.
		/// </summary>
		public Color LayoutDummyLineColor
		{
			get
			{
				layoutDummyLineColor = ScreenInformation.LayoutDummyLineColor;
				return layoutDummyLineColor;
			}

			set
			{
				if (this.SetProperty(ref layoutDummyLineColor, value))
				{
					ScreenInformation.LayoutDummyLineColor = layoutDummyLineColor;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of LineCursorColor property.
		/// </summary>
		public Color LineCursorColor
		{
			get
			{
				lineCursorColor = ScreenInformation.LineCursorColor;
				return lineCursorColor;
			}

			set
			{
				if (this.SetProperty(ref lineCursorColor, value))
				{
					ScreenInformation.LineCursorColor = lineCursorColor;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of OrderCommand property.
		/// </summary>
		public DelegateCommand<object> OrderCommand
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets the value of PopupRequest property.
		/// </summary>
		public InteractionRequest<ShowGridDialogViewModel> PopupRequest
		{
			get; set;
		}

		public DelegateCommand<object> QuickReferenceSearchCommand { get; private set; }
		

		/// <summary>
		/// Gets or sets the value of RulerVisible property.
		/// </summary>
		public bool RulerVisible
		{
			get { return rulerVisible; }
			set { this.SetProperty(ref rulerVisible, value); }
		}

		/// <summary>
		/// Gets or sets the value of ScreenEditorViewModel property.
		/// </summary>
		public IScreenEditorViewModel ScreenEditorViewModel
		{
			get
			{
				return screenEditorViewModel;
			}

			set
			{
				// A null editor is always assigned again. The screen information follows the
				// editor; if the editor does not implement ISelectScreenInformation, it becomes
				// null.
				if (screenEditorViewModel == null || !screenEditorViewModel.Equals(value))
				{
					screenEditorViewModel = value;
					ScreenInformation = ScreenEditorViewModel as ISelectScreenInformation;
				}
			}
		}

		public DelegateCommand ShowAndHideCommentBlock { get; set; }
		/// <summary>
		/// Gets or sets the value of ScreenInformation property.
		/// </summary>
		public ISelectScreenInformation ScreenInformation
		{
			get
			{
				return screenInformation;
			}

			set
			{
				// The handler on the old selection is removed before the reference is replaced, so
				// a detached screen cannot keep driving this toolbar. A null old value is always
				// replaced.
				if (screenInformation == null || !screenInformation.Equals(value))
				{
					if (screenInformation != null)
					{
						screenInformation.SelectedObjects.CollectionChanged -= OnSelectedObjectsCollectionChanged;
					}

					screenInformation = value;
					if (screenInformation != null)
					{
						// The backing fields are seeded directly, without raising change
						// notifications. The colour getters read from the screen information
						// anyway.
						gridColor = ScreenInformation.GridColor;
						lineCursorColor = ScreenInformation.LineCursorColor;
						ScreenInformation.SelectedObjects.CollectionChanged += OnSelectedObjectsCollectionChanged;
					}

					// Whether the type can be changed depends on the target screen, so the binding
					// is refreshed whenever the screen information is swapped.
					OnPropertyChanged(() => TypeChangeEnabled);
				}
			}
		}

		/// <summary>
		/// Gets or sets a title for the toolbar view.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the value of TransformCommand property.
		/// </summary>
		public DelegateCommand<object> TransformCommand
		{
			get; private set;
		}

		/// <summary>
		/// Gets the value of TypeChangeEnabled property.
		/// </summary>
		public bool TypeChangeEnabled
		{
			get
			{
				// not support to change type when opened library screen from BlockTOA screen (Infralib_screen, mch_to_fu2, mch_to_fu4)
				string screenType = this.ScreenInformation?.TargetScreen?.Type;

				// No target screen counts as an infra screen, so the type can be changed. Only the
				// library type disables it.
				if (screenType == null)
				{
					screenType = ScreenDesignItemType.Infra.ToString();
				}
				return screenType != ScreenDesignItemType.Library.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the value of UngroupCommand property.
		/// </summary>
		public DelegateCommand UngroupCommand
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets the value of ZoomBarViewModel property.
		/// </summary>
		public IZoomBarViewModel ZoomBarViewModel
		{
			get
			{
				return this.zoomBarViewModel;
			}

			set
			{
				this.SetZoomBarViewModel(value);
			}
		}
		#endregion

		#region Public Methods
		
		/// <summary>
		/// Executes on DataGrid Selection changed event.
		/// </summary>
		/// <param name="sender">an object that is the sender of this method.</param>
		/// <param name="e">notify collection changed event arguments.</param>
		public void OnSelectedObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.IsTransformValid = this.TransformCommandCanExecute(string.Empty);
			this.TransformCommand.RaiseCanExecuteChanged();
			this.QuickReferenceSearchCommand.RaiseCanExecuteChanged();
			
			// Unlike the transform check above it, this reads ScreenInformation without a null
			// check. The handler is only attached while ScreenInformation is non-null.
			this.IsAlignValid = this.ScreenInformation.CanAlign;
			this.IsDistributeValid = this.ScreenInformation.CanDistribute;
		}

		
		/// <summary>
		/// Called when close the screen editor.
		/// </summary>
		/// <param name="title">screen title should be disposed.</param>
		public void StartDispose(string title)
		{
			// Several toolbars may receive this call; only the one whose Title matches disposes
			// itself.
			if (this.Title == title)
			{
				this.Dispose();
			}
		}

		/// <summary>
		/// Executes when screen loaded.
		/// </summary>
		internal void OnLoadGridSettings()
		{
			// Replays every settings item so that a freshly loaded screen gets the full current
			// grid, ruler, cursor and snap state.
			foreach (GridSettingsItem gridSettingItem in Enum.GetValues(typeof(GridSettingsItem)))
			{
				GrdSettings_GridSettingFun(gridSettingItem);
			}
		}

		#endregion
		#region Private Methods
		
		/// <summary>
		/// Determines whether the align command can execute.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter.</param>
		/// <returns>true if determines the align command can execute; otherwise false.</returns>
		private bool AlignCommandCanExecute(object commandParameter)
		{
			if (!this.ScreenInformation.CanAlign)
			{
				return false;
			}

			if (!(commandParameter is AlignMode))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Executes align command.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter or null.</param>
		private void AlignCommandExecute(object commandParameter)
		{
			if (!(commandParameter is AlignMode))
			{
				return;
			}

			AlignMode alignMode = (AlignMode)commandParameter;

			this.ScreenInformation.Align(alignMode);
		}

		/// <summary>
		/// Disposes object.
		/// </summary>
		/// <param name="disposing">Whether this call is from Dispose or not.</param>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (frontBackGroup != null)
				{
					frontBackGroup.PropertyChanged -= OnFrontBackGroupPropertyChanged;
				}

				if (groupingGroup != null)
				{
					groupingGroup.PropertyChanged -= OnGroupingGroupPropertyChanged;
				}

				// Setting ScreenInformation to null also runs its setter, which raises the
				// TypeChangeEnabled notification.
				if (this.ScreenInformation != null && this.ScreenInformation.SelectedObjects != null)
				{
					this.ScreenInformation.SelectedObjects.CollectionChanged -= OnSelectedObjectsCollectionChanged;
					this.ScreenInformation = null;
				}

				if (this.ZoomBarViewModel != null)
				{
					this.ZoomBarViewModel.ScaleChanged -= this.OnScaleChanged;
					this.ZoomBarViewModel.FitToScreenRaised -= this.OnFitToScreenRaised;
					this.zoomBarViewModel = null;
				}

				if (this.ScreenEditorViewModel != null)
				{
					screenEditorViewModel = null;
				}

				// The grid settings object is resolved at construction and is expected to be
				// non-null here.
				_grdSettings.GridSettingFun -= GrdSettings_GridSettingFun;
			}
		}

		/// <summary>
		/// Determines whether the distribute command can execute.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter.</param>
		/// <returns>true if determines the distribute command can execute; otherwise false.</returns>
		private bool DistributeCommandCanExecute(object commandParameter)
		{
			if (!this.ScreenInformation.CanDistribute)
			{
				return false;
			}

			if (!(commandParameter is PlacementOrientation))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Executes distribute command.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical parameter or null.</param>
		private void DistributeCommandExecute(object commandParameter)
		{
			if (!(commandParameter is PlacementOrientation))
			{
				return;
			}

			PlacementOrientation placementOrientation = (PlacementOrientation)commandParameter;

			this.ScreenInformation.Distribute(placementOrientation);
		}

		/// <summary>
		/// Executes on grid setting event function.
		/// </summary>
		/// <param name="gridSettingItem">grid settings item</param>
		private void GrdSettings_GridSettingFun(GridSettingsItem gridSettingItem)
		{
			switch (gridSettingItem)
			{
				case GridSettingsItem.NONE:
					{
						// Each assignment goes through the property setter, which writes to the
						// screen information only when the value differs from the cached one.
						this.IsShownGrid = _grdSettings.IsShownGrid;
						this.GridSize = _grdSettings.GridSize;
						this.GridColor = _grdSettings.GridColor;
						this.GridType = _grdSettings.GridType;

						this.LineCursorColor = _grdSettings.LineCursorColor;

						this.IsShownLayoutDummyLine = _grdSettings.IsShownLayoutDummyLine;
						this.LayoutDummyLineColor = _grdSettings.LayoutDummyLineColor;
					}

					break;
				case GridSettingsItem.VIEW_RULER:
					{
						this.RulerVisible = _grdSettings.IsViewRuler;
					}

					break;
				case GridSettingsItem.CURSOR_LINE:
					{
						// Cursor and snap settings have no local property and are written straight
						// to the screen information, which must be non-null here.
						this.ScreenInformation.LineCursor = _grdSettings.IsCursorEnable;
					}

					break;
				case GridSettingsItem.SNAP_GRID:
					{
						this.ScreenInformation.SnapGrid = _grdSettings.IsSnapGrid;
					}

					break;
			}
		}

		/// <summary>
		/// Determines whether the grid command can execute.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter or null.</param>
		/// <returns>true if determines the grid command can execute; otherwise false.</returns>
		private bool GridCommandCanExecute(object commandParameter)
		{
			return true;
		}

		/// <summary>
		/// Executes grid command.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter or null.</param>
		private void GridCommandExecute(object commandParameter)
		{
			// Every recognised value falls through to the same break, so this command currently
			// has no effect for any parameter.
			switch (commandParameter?.ToString())
			{
				case "InsertColumnLeft":
				case "InsertColumnRight":
				case "InsertRowTop":
				case "InsertRowBottom":
				case "DeleteRow":
				case "DeleteColumn":
					break;
			}
		}

		/// <summary>
		/// Determines whether the group command can execute.
		/// </summary>
		/// <returns>true if determines the group command can execute; otherwise false.</returns>
		private bool GroupCommandCanExecute()
		{
			return this.groupingGroup?.CanGroup ?? false;
		}

		/// <summary>
		/// Executes group command.
		/// </summary>
		private void GroupCommandExecute()
		{
			this.groupingGroup?.Group();
		}

		/// <summary>
		/// Initializes the values of commands.
		/// </summary>
		private void InitializeCommands()
		{
			this.OrderCommand = new DelegateCommand<object>(this.OrderCommandExecute, this.OrderCommandCanExecute);
			this.GroupCommand = new DelegateCommand(this.GroupCommandExecute, this.GroupCommandCanExecute);
			this.UngroupCommand = new DelegateCommand(this.UngroupCommandExecute, this.UngroupCommandCanExecute);
			this.DistributeCommand = new DelegateCommand<object>(this.DistributeCommandExecute, this.DistributeCommandCanExecute);
			this.AlignCommand = new DelegateCommand<object>(this.AlignCommandExecute, this.AlignCommandCanExecute);
			this.TransformCommand = new DelegateCommand<object>(this.TransformCommandExecute, this.TransformCommandCanExecute);
			this.GridCommand = new DelegateCommand<object>(this.GridCommandExecute, this.GridCommandCanExecute);
			this.QuickReferenceSearchCommand = new DelegateCommand<object>(this.QuickReferenceSearchExecute, this.QuickReferenceSearchCanExecute);
			this.ShowAndHideCommentBlock = new DelegateCommand(this.ShowAndHideCommentExecute);
		}

		/// <summary>
		/// Called when changes front backward status.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Property changed event arguments.</param>
		private void OnFrontBackGroupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.OrderCommand?.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Called when changes grouping status.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Property changed event arguments.</param>
		private void OnGroupingGroupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.GroupCommand?.RaiseCanExecuteChanged();
			this.UngroupCommand?.RaiseCanExecuteChanged();
			// The combined flag is worked out after both commands are refreshed, so the group
			// button area stays enabled while either grouping or ungrouping is possible.
			this.IsGroupValid = (this.GroupCommand?.CanExecute() ?? false) || (this.UngroupCommand?.CanExecute() ?? false);
		}

		/// <summary>
		/// Determines whether the order command can execute.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter.</param>
		/// <returns>true if determines the order command can execute; otherwise false.</returns>
		private bool OrderCommandCanExecute(object commandParameter)
		{
			if (this.frontBackGroup != null)
			{
				// Unknown parameter strings fall through to false, so the toolbar button stays
				// disabled for them.
				switch (commandParameter?.ToString())
				{
					case "SendBack":
						return this.frontBackGroup.CanObjectScreenBottom;
					case "BringFront":
						return this.frontBackGroup.CanObjectScreenTop;
					case "MoveForward":
						return this.frontBackGroup.CanObjectFront;
					case "MoveBackward":
						return this.frontBackGroup.CanObjectBack;
				}
			}

			return false;
		}

		/// <summary>
		/// Executes order command.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter or null.</param>
		private void OrderCommandExecute(object commandParameter)
		{
			// A null parameter is ignored. Any other value is passed on as its string form, such
			// as "SendBack", "BringFront", "MoveForward" or "MoveBackward".
			if (commandParameter == null)
			{
				return;
			}

			if (this.frontBackGroup != null)
			{
				// The selection is copied before the z-order change and assigned back afterwards.
				// Reordering can disturb the live selection, and the copy puts the same objects
				// back as a new collection.
				var selectedObjectViewModels = selectedObjectViewModel.SelectedObjectModels.ToList();
				this.frontBackGroup.ObjectZOrder(commandParameter.ToString());
				selectedObjectViewModel.SelectedObjectModels = selectedObjectViewModels.ToObservableCollection();

			}
		}

		private bool QuickReferenceSearchCanExecute(object commandParameter)
		{
			// The search uses the first selected object's name, so it is enabled only when exactly
			// one object is selected. That guarantees index 0 exists when the command executes.
			return this.selectedObjectViewModel.SelectedObjectModels.Count() == 1;
		}

		private void QuickReferenceSearchExecute(object commandParameter)
		{
			this.eventAggregator?.GetEvent<QuickReferenceSearchEvent>().Publish(new QuickReferenceSearchEventArgs
			{
				SearchSourceType = SearchSourceType.ClassesAndFunctions,
				SearchText = this.selectedObjectViewModel.SelectedObjectModels[0].Name
			});
		}

		private bool ShowAndHideCommentCanExecute()
		{
			return true;
		}

		private void ShowAndHideCommentExecute()
		{
			// A BlockToaEditorViewModel that is null, or is not a BlockToaPanelViewModel, is left
			// to the pattern match below. An empty panel returns before the expanded flag is
			// toggled, so the tooltip does not change.
			if (currentScreenType == ScreenTypes.None || (BlockToaEditorViewModel as BlockToaPanelViewModel)?.PanelItemViewModels?.Count == 0)
			{
				return;
			}
			if (BlockToaEditorViewModel is BlockToaPanelViewModel blockToaModel)
			{
				if (blockToaModel.PanelItemViewModels == null)
				{
					return;
				}

				foreach (var item in blockToaModel.PanelItemViewModels)
				{
					// Only a panel item whose first child's first child is a token node holding a
					// trigger block is affected. Each level is indexed without a count check, so
					// an item with an empty child list throws here.
					if (item.RootNode.Children[0].Children[0] is TokenNode tokennode)
					{
						if (tokennode.Token is AbstractTriggerBlockViewModel blockTrigger)
						{
							// Each press flips every block that has a comment to the state
							// opposite the flag: open when the flag is false, closed when it is
							// true. Blocks without a comment are never touched.
							if (!allCommentExpanded)
							{
								if (blockTrigger.IsCommentAdded)
								{
									blockTrigger.IsCommentOpen = true;
								}
							}
							else
							{
								if (blockTrigger.IsCommentAdded)
								{
									blockTrigger.IsCommentOpen = false;
								}
							}
						}
					}
				}
			}
			// The flag flips even when no block had a comment, so the tooltip always describes
			// what the next press will do.
			allCommentExpanded = !allCommentExpanded;
			if (allCommentExpanded)
			{
				CommentButtonToolTip =  LocExtension.GetLocalizedValue<String>(Localization.ScreenDesignLocalizationAssembly + "TXT_HIDE_ALL_COMMENTS")??"Hide All Comments";
			}
			else
			{
				CommentButtonToolTip =  LocExtension.GetLocalizedValue<String>(Localization.ScreenDesignLocalizationAssembly + "TXT_SHOW_ALL_COMMENTS")??"Show All Comments";
			}
		}

		/// <summary>
		/// Shows grid.
		/// </summary>
		private void ShowGrid()
		{
			this.ScreenInformation.ShowGrid = this.isShownGrid;
		}

		/// <summary>
		/// Determines whether the transform command can execute.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter.</param>
		/// <returns>true if determines the transform command can execute; otherwise false.</returns>
		private bool TransformCommandCanExecute(object commandParameter)
		{
			// Only the first selected object decides whether rotation is allowed. If it can move,
			// all the non-screen objects in the selection are rotated, even ones that are not
			// movable.
			return this.ScreenInformation?.SelectedObjects?.Count > 0 && this.ScreenInformation.SelectedObjects[0].IsMovable;
		}

		/// <summary>
		/// Executes transform command.
		/// </summary>
		/// <param name="commandParameter">An object that is the command's logical commandParameter.</param>
		private void TransformCommandExecute(object commandParameter)
		{
			// Returns early on an empty selection so that index 0 below is valid.
			if (commandParameter == null || this.ScreenInformation.SelectedObjects.Count < 1)
			{
				return;
			}

			// The command parameter has to be an integer string such as "90" or "-90". Anything
			// else makes int.Parse throw before any object is touched. Invariant culture keeps a
			// leading minus sign parsing the same way under every UI culture.
			var operationAngle = int.Parse(commandParameter.ToString(), CultureInfo.InvariantCulture);
			var angle = 0;

			var curAngle = this.ScreenInformation.SelectedObjects[0].Parent;

			// Screen objects themselves are never rotated; only the graphic objects selected on
			// them get a new angle.
			foreach (IGraphicObjectViewModel graphicObject in this.ScreenInformation.SelectedObjects.Where(x => !(x is IScreenViewModel)))
			{
				var angleProp = graphicObject.Properties.Where(x => x.Name.Equals("Angle")).FirstOrDefault();
				if (angleProp != null)
				{
					// The current "Angle" value must also be an integer string, or the parse
					// throws partway through the loop. Objects earlier in the selection keep their
					// new angle and their undo entries in that case.
					angle = int.Parse(graphicObject.Properties["Angle"].ToString(), CultureInfo.InvariantCulture)
																+ operationAngle;
					if (angle < 360)
					{
						// Raises a negative total into the 0..359 range. Any total below 360 takes
						// this path, including totals that are already valid. Example: 90 + 90 =
						// 180 gives 360 + (180 % -360) = 540, and the next line reduces that to
						// 180. For -90 the result is 360 + (-90) = 270.
						angle = 360 + (angle % -360);
					}

					// Wraps totals of 360 or more back into range. Example: 270 + 180 = 450 is not
					// below 360, so it becomes 450 % 360 = 90.
					angle = angle % 360;

					// The undo command records the old and new angle as value data. This happens
					// before the property is written, so the old value is captured from
					// angleProp.Value while it still holds the previous angle.
					var updateCommand = new CommonUpdatePropertyCommand(
						graphicObject.Model,
						angleProp,
						angleProp?.GetFullName(),
						angleProp.Value.GetValueData(),
						new IntValue(angle).GetValueData(),
						selectedObjectViewModel);

					// One undo entry is pushed for each rotated object. Rotating several objects
					// therefore adds several separate entries to the undo group.
					undoGroup.Push(updateCommand, false, false);

					graphicObject.Properties["Angle"] = angle;
				}
			}
		}

		/// <summary>
		/// Determines whether the ungroup command can execute.
		/// </summary>
		/// <returns>true if determines the ungroup command can execute; otherwise false.</returns>
		private bool UngroupCommandCanExecute()
		{
			return this.groupingGroup?.CanUngroup ?? false;
		}

		/// <summary>
		/// Executes ungroup command.
		/// </summary>
		private void UngroupCommandExecute()
		{
			this.groupingGroup?.Ungroup();
		}

		#region INavigationHandler

		/// <summary>
		/// Receives the feedback information message delivered through the event aggregator.
		/// </summary>
		/// <param name="obj">a feedback navigation event argument object</param>
		private void NavigateToScreen(FeedbackNavigationEventArgs obj)
		{
			this.CurrentScreenType = ScreenTypes.None;
		}

		#endregion

		#region Zoom Management

		/// <summary>
		/// Fits to screen.
		/// </summary>
		/// <param name="sender">The sender object of the Fit to Screen raised event.</param>
		/// <param name="e">The event data of the Fit to Screen raised event.</param>
		private void OnFitToScreenRaised(object sender, EventArgs e)
		{
			this.ScreenEditorViewModel.FitToScreen();
		}

		/// <summary>
		/// Occurs when the scale has changed, such as on the ZoomBarViewModel event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The notify event data.</param>
		private void OnScaleChanged(object sender, ScaleChangedEventArgs e)
		{
			// The scale goes only to the active editor. Under ScreenTypes.None, zoom changes are
			// ignored.
			switch (this.CurrentScreenType)
			{
				case ScreenTypes.Screen:
					this.ScreenEditorViewModel.SelectedScaleValue = e.ScaleValue;
					// A manual zoom leaves fit-to-screen mode in the screen design editor.
					this.ScreenEditorViewModel.IsFitToScreen = false;
					break;
				case ScreenTypes.Script:
					this.BlockToaEditorViewModel.SelectedScaleValue = e.ScaleValue;
					break;
			}
		}

		/// <summary>
		/// Sets the scale value.
		/// </summary>
		private void SetScaleValue()
		{
			switch (this.CurrentScreenType)
			{
				case ScreenTypes.Screen:
					this.ZoomBarViewModel.SelectedScaleValue = this.ScreenEditorViewModel.SelectedScaleValue;
					break;
				case ScreenTypes.Script:
					this.ZoomBarViewModel.SelectedScaleValue = this.BlockToaEditorViewModel.SelectedScaleValue;
					break;
			}
		}

		/// <summary>
		/// Sets the property of the zoom bar view model.
		/// </summary>
		/// <param name="value">The value object of the zoom bar view model.</param>
		private void SetZoomBarViewModel(IZoomBarViewModel value)
		{
			// Handlers are detached only when a different instance arrives. Setting the same
			// instance again keeps a single subscription.
			if (this.zoomBarViewModel != null && !this.zoomBarViewModel.Equals(value))
			{
				this.zoomBarViewModel.ScaleChanged -= this.OnScaleChanged;
				this.zoomBarViewModel.FitToScreenRaised -= this.OnFitToScreenRaised;
			}

			// Null is accepted and clears the zoom bar; the handlers are attached only to a
			// non-null instance.
			if (this.zoomBarViewModel == null || !this.zoomBarViewModel.Equals(value))
			{
				this.zoomBarViewModel = value;

				if (this.zoomBarViewModel != null)
				{
					this.zoomBarViewModel.ScaleChanged += this.OnScaleChanged;
					this.zoomBarViewModel.FitToScreenRaised += this.OnFitToScreenRaised;
				}
			}
		}

		#endregion

		/// <summary>
		/// Sets the properties of the screen design editor.
		/// </summary>
		/// <param name="isScreenLoaded">loading the screen design editor state</param>
		internal void SetScreenDesignDisplay(bool isScreenLoaded)
		{
			_grdSettings.IsScreenDesignLoaded = isScreenLoaded;
		}

		/// <summary>
		/// Disposes all the objects this object is.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// The navigation token is released after the managed cleanup. The object must not be
			// disposed twice, because the zoom bar and screen references are cleared on the first
			// call.
			this.navigationEventToken.Dispose();
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
