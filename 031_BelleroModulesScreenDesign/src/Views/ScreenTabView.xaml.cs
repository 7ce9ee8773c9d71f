namespace Bellero.Modules.ScreenDesign.Views
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using Infrastructure.Events;
	using Infrastructure.Helpers;
	using BRASANO.MiviTia.Events;
	using Events;
	using ViewModels;
	using ViewModels.Dialogs;
	using Microsoft.Practices.Prism.PubSubEvents;
	using BRASANO.MiviTia.Interfaces;
	using BRASANO.MiviTia.Interfaces.Internal;
	using SharedInterfaces.Interfaces;
	using Microsoft.Practices.Unity;

	/// <summary>
	/// Interaction logic for ScreenTabView.xaml
	/// </summary>
	public partial class ScreenTabView : UserControl, IDisposable
	{
		/// <summary>
		/// Holds the wizard data from the last duplicate request aimed at this tab's screen, so the
		/// margins-applied handler can pass it on to the view model. It is cleared after use and
		/// again on dispose.
		/// </summary>
		private IScreenObjectDuplicateWizardViewModel _wizardInfo;

		/// <summary>
		/// The event aggregator used to subscribe to the screen events.
		/// </summary>
		private IEventAggregator eventAggregator;

		/// <summary>
		/// Gets or sets the ObjectSelectedEventToken.
		/// </summary>
		/// <remarks>EventTokens should be set to null after Unsubscribing</remarks>
		public SubscriptionToken ObjectSelectedEventToken { get; set; }

		/// <summary>
		/// Gets or sets the ResolutionChangedEventToken.
		/// </summary>
		public SubscriptionToken ResolutionChangedEventToken { get; set; }

		/// <summary>
		/// Initializes a new instance of the ScreenTabView class.
		/// </summary>
		/// <param name="_eventAggregator">Event aggregator</param>
		/// <param name="dataContext">Data context</param>
		public ScreenTabView(IEventAggregator _eventAggregator, object dataContext)
		{
			this.InitializeComponent();
			this.eventAggregator = _eventAggregator;
			this.DataContext = dataContext;

			// Each tab subscribes on its own. All three tokens are released in Dispose(bool)
			// outside the disposing branch, so the subscriptions are dropped on either path.
			ResolutionChangedEventToken = this.eventAggregator.GetEvent<ResolutionChangedEvent>().Subscribe(target =>
			{
				// A resolution change can arrive before the context is assigned or after dispose
				// has nulled the drawing control, so both are skipped.
				if (this.drawingControl?.Context == null)
				{
					return; //nothing to adust 
				}
				this.drawingControl.Context.UpdateSelectedTarget();
			});

			ObjectSelectedEventToken = this.eventAggregator.GetEvent<ObjectSelectedEvent>().Subscribe(target =>
			{
				if (this.drawingControl == null || string.IsNullOrEmpty(target))
				{
					return;
				}

				// Focus is moved only when the selected name matches this tab's target screen.
				// Every open tab receives the event, and this keeps the tabs from taking focus
				// from one another.
				if (!this.drawingControl.IsFocused)
				{
					if (this.drawingControl.Context?.TargetScreen?.Name == target)
					{
						this.drawingControl.Focus();
					}
				}
			});

			DuplicateAdornerEventToken = _eventAggregator.GetEvent<DuplicateAdornerEvent>().Subscribe(wizardInfo =>
			{
				// The duplicate request goes out to every tab, and only the tab showing the
				// selected screen keeps the wizard data and shows the adorner.
				if (wizardInfo.GraphicObjectDuplicateViewModel.SelectedScreen.Name ==
					this.drawingControl.Context?.TargetScreen?.Name)
				{
					this._wizardInfo = wizardInfo;
					this.drawingControl?.ShowDuplicateAdorner(this._wizardInfo.GraphicObjectDuplicateViewModel.ObjectPositionInfo);
				}
			});

			// Runs after DataContext is set, because both initializers read the view model from
			// it. InitializeToolbar reads it through ToolbarGrid, which inherits it.
			this.InitializeScreen();
			this.InitializeToolbar();

			// Detached again in Dispose.
			this.Loaded += this.ScreenTabView_Loaded;
		}

		/// <summary>
		/// Gets or sets the DuplicateAdornerEventToken.
		/// </summary>
		/// <remarks>EventTokens should be set to null after Unsubscribing</remarks>
		public SubscriptionToken DuplicateAdornerEventToken { get; set; }

		/// <inheritdoc />
		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Releases the unmanaged resources used by this control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The scale handler is taken off the context before the drawing control is
				// disposed and nulled. After nulling, the context can no longer be reached to
				// detach it.
				this.Loaded -= this.ScreenTabView_Loaded;
				if (this.drawingControl != null)
				{
					if (this.drawingControl.Context != null)
					{
						this.drawingControl.Context.SelectionScaleValueChanged -= this.HostContainer_SelectedScaleValueChanged;
					}

					this.drawingControl?.Dispose();
					this.drawingControl = null;
				}

				if (this.HRuler != null)
				{
					this.HRuler?.Dispose();
					this.HRuler = null;
				}

				if (this.VRuler != null)
				{
					this.VRuler?.Dispose();
					this.VRuler = null;
				}

				if (this.toolbarView != null)
				{
					this.toolbarView?.Dispose();
					this.toolbarView = null;
				}
			}

			// These steps run whether or not disposing is true, because the aggregator holds the
			// subscriptions.
			if (this.ObjectSelectedEventToken != null)
			{
				this.eventAggregator.GetEvent<ObjectSelectedEvent>().Unsubscribe(this.ObjectSelectedEventToken);
				this.ObjectSelectedEventToken.Dispose();
				this.ObjectSelectedEventToken = null;
			}

			if (this.ResolutionChangedEventToken != null)
			{
				this.eventAggregator.GetEvent<ResolutionChangedEvent>().Unsubscribe(this.ResolutionChangedEventToken);
				this.ResolutionChangedEventToken.Dispose();
				this.ResolutionChangedEventToken = null;
			}

			if (this.DuplicateAdornerEventToken != null)
			{
				this.eventAggregator.GetEvent<DuplicateAdornerEvent>().Unsubscribe(this.DuplicateAdornerEventToken);
				this.DuplicateAdornerEventToken.Dispose();
				this.DuplicateAdornerEventToken = null;
				// Cleared along with the token, because no further duplicate requests can reach
				// this tab.
				this._wizardInfo = null;
			}
		}

		#region
		private void ScreenTabView_Loaded(object sender, RoutedEventArgs e)
		{
			// The toolbar view model may not be built yet if no container was found during
			// initialization, hence the null checks.
			var toolBarView = this.toolbarView?.DataContext as ScreenToolBarViewModel;
			toolBarView?.SetScreenDesignDisplay(true);
		}

		/// <summary>
		/// Called when [selected scale value changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void HostContainer_SelectedScaleValueChanged(object sender, SelectedScaleValueChangedEventArgs e)
		{
			this.SetScale(e.Scale);
		}

		/// <summary>
		/// Initializes the screen.
		/// </summary>
		private void InitializeScreen()
		{
			if (this.DataContext is ScreenTabViewModel screenViewModel)
			{
				// The same editor view model is both the binding source and the drawing context.
				// The scale handler is attached here and detached in Dispose.
				this.drawingControl.DataContext = screenViewModel.ScreenEditorViewModel;
				this.drawingControl.Context = screenViewModel.ScreenEditorViewModel;
				this.drawingControl.Context.SelectionScaleValueChanged += this.HostContainer_SelectedScaleValueChanged;
			}
		}

		/// <summary>
		/// Initializes the toolbar.
		/// </summary>
		private void InitializeToolbar()
		{
			if (this.ToolbarGrid == null)
			{
				return;
			}

			if (this.ToolbarGrid.DataContext is ScreenTabViewModel screenViewModel)
			{
				// The toolbar view model is created only when the application resource holds a
				// Unity container. Otherwise the toolbar keeps whatever DataContext it already
				// had.
				if (ResourceHelper.GetResource("IocContainer") is IUnityContainer container)
				{
					var undoRedoGroup = container.Resolve<IUndoRedoGroup>();
					var selectedObjectViewModel = container.Resolve<ISelectedObjectViewModel>();
					ScreenToolBarViewModel viewModel = new ScreenToolBarViewModel(this.eventAggregator, undoRedoGroup, selectedObjectViewModel);
					// Setting DataContext fires the toolbar's DataContextChanged handler, which
					// wires the zoom bar view model into this view model.
					this.toolbarView.DataContext = viewModel;
				}

				if (this.toolbarView.DataContext is ScreenToolBarViewModel toolBarView)
				{
					toolBarView.Title = screenViewModel.DisplayName;
					toolBarView.ScreenEditorViewModel = screenViewModel.ScreenEditorViewModel;
					toolBarView.BlockToaEditorViewModel = screenViewModel.BlockTOAPanelViewModel;
					// The link goes both ways, so the tab view model can reach its toolbar.
					screenViewModel.ScreenToolBarViewModel = toolBarView;
					toolBarView.OnLoadGridSettings();
				}
			}
		}

		/// <summary>
		/// Sets the scale.
		/// </summary>
		/// <param name="scale">The scale.</param>
		private void SetScale(double scale)
		{
			if (this.toolbarView.DataContext is ScreenToolBarViewModel viewModel)
			{
				// This pushes the surface scale into the zoom bar's selected value.
				viewModel.ZoomBarViewModel.SelectedScaleValue = scale;
			}
		}
		/// <summary>
		/// Runs when the drawing control reports that margins were applied. It hands on the stored
		/// wizard data, then clears it so a repeated event cannot duplicate twice.
		/// </summary>
		private void OnDuplicateMarginsApplied(object sender, EventArgs e)
		{
			(this.DataContext as ScreenTabViewModel)?.Duplicate(this._wizardInfo);

			this._wizardInfo = null;
		}
		#endregion
	}
}
