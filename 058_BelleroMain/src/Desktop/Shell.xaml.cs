/*
 * Code-behind for the main window. It takes the container from the "IocContainer" application
 * resource, attaches the Prism regions that modules fill, and ties saving and loading of the
 * docking layout to project events. When the window closes with a project open, it publishes
 * ShellClosingEvent and then either saves the layout and window placement or cancels the close.
 * Whenever the close goes ahead, it marks the application as closing and cleans up the temp
 * folder, along with copied project data on the clipboard. Window placement is restored when the
 * window source is initialized, and the license is checked once the window has loaded.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Main.MainWindowPlacement;
using Bellero.Main.DockingLayoutSaveLoad;
using Bellero.Main.Properties;
using Bellero.Main.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Bellero.Main.Desktop
{
	public partial class Shell : Window, IView, IShell
	{
		private IUnityContainer mContainer;
		private IEventAggregator mEventAggregator;
		private IProgressService progressService;

		public Shell(ShellViewModel viewModel, IEventAggregator eventAggregator)
		{
			InitializeComponent();
			// Null if the container resource is missing; the progress service and region manager
			// then stay null as well.
			mContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			progressService = mContainer?.Resolve<IProgressService>();
			Loaded += Shell_Loaded;
			this.mEventAggregator = eventAggregator;
			// Raises the default tooltip display time for every DependencyObject to the largest
			// int value, so tooltips effectively stay open.
			ToolTipService.ShowDurationProperty.OverrideMetadata(
				typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));

			this.DataContext = viewModel;
			Closing += Shell_Closing;

			UndoButton.PreviewKeyDown += viewModel.UndoRedoButton_PreviewKeyDown;
			RedoButton.PreviewKeyDown += viewModel.UndoRedoButton_PreviewKeyDown;

			// Removing before adding keeps the handler attached only once.
			this.SourceInitialized -= ShellWindowSourceInitialized;
			this.SourceInitialized += ShellWindowSourceInitialized;

			InitializeRegions(mContainer?.Resolve<IRegionManager>());
			InitializeEvents();
			MonitorManager.Configure(this);
		}

		[CoverageExclude]
		private void InitializeEvents()
		{
			// The layout is loaded when a project is being created and saved before a project is
			// closed.
			mEventAggregator.GetEvent<ProjectCreateInitiatedEvent>().Subscribe(x =>
			{
				DockingLayoutHelper.LoadDockingLayout(this.MainView.DockingManager);
			});
			mEventAggregator.GetEvent<PrepareClosingProjectEvent>().Subscribe(x =>
			{
				DockingLayoutHelper.SaveDockingLayout(this.MainView.DockingManager);
			});
		}

		[CoverageExclude("Can be checked only when view is active")]
		private void InitializeRegions(IRegionManager regionManager)
		{
			RegionManager.SetRegionName(AppToolBar, "AppToolBarRegion");
			RegionManager.SetRegionManager(AppToolBar, regionManager);

			RegionManager.SetRegionName(Simulation, "SimulationRegion");
			RegionManager.SetRegionManager(Simulation, regionManager);

			RegionManager.SetRegionName(Download, "DownloadRegion");
			RegionManager.SetRegionManager(Download, regionManager);

			RegionManager.SetRegionName(MultiLanguage, "MultilanguageRegion");
			RegionManager.SetRegionManager(MultiLanguage, regionManager);

			RegionManager.SetRegionName(LanguageSelection, "LanguageSelectionRegion");
			RegionManager.SetRegionManager(LanguageSelection, regionManager);

			RegionManager.SetRegionName(MainToolBar, "MainToolBarRegion");
			RegionManager.SetRegionManager(MainToolBar, regionManager);

			RegionManager.SetRegionName(ScreenDesignToolBar, "GridSettingsToolBarRegion");
			RegionManager.SetRegionManager(ScreenDesignToolBar, regionManager);
		}

		private void Shell_Closing(object sender, CancelEventArgs e)
		{
			// Set only when the close is cancelled; the finally block uses it to skip cleanup.
			bool shellClosing = false;
			this.AppToolBar.Focus();
			var env = mContainer.Resolve<IApplicationEnvService>();
			try
			{
				if (!string.IsNullOrEmpty(env?.CurrentProjectFileName))
				{
					// Subscribers set CanClose to true to allow closing; with no subscriber, the
					// default false cancels the close.
					var args = new IsCanCloseEventArgs() { CanClose = false, IsShellClose = true };
					mEventAggregator.GetEvent<ShellClosingEvent>().Publish(args);
					if (args.CanClose)
					{
						// This return still runs the finally block, so cleanup follows a permitted
						// close.
						DockingLayoutHelper.SaveDockingLayout(this.MainView.DockingManager);
						Settings.Default.MainWindowPlaceMent = this.GetPlacement();
						Settings.Default.Save();
						return;
					}
					shellClosing = true;
					e.Cancel = true;
				}
			}
			finally
			{
				// Reached when no project is open or when closing was allowed.
				if (!shellClosing)
				{
					var applicationStateService = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
					var shellApplicationState = applicationStateService?.Resolve<IApplicationStates>() as ApplicationStates;
					if (shellApplicationState != null)
					{
						shellApplicationState.IsClosingApplication = true;
					}

					if (env != null)
					{
						CleanUp(env.GetTempLocation(string.Empty));
					}
				}
			}
		}

		/// <summary>
		/// Resolved from the container on each access instead of being cached.
		/// </summary>
		private IDirectoryWrapper _directoryWrapper => mContainer.Resolve<IDirectoryWrapper>();

		public void CleanUp(string path)
		{
			// The clipboard is touched only when TryCleanUp succeeds; a CopyProjectInformation
			// object on it is then replaced with an empty string.
			if (_directoryWrapper.TryCleanUp(path))
			{
				try
				{
					var data = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
					if (data != null && data.GetData(typeof(ICopyProjectInformation)) is CopyProjectInformation)
					{
						Bellero.Infrastructure.Helpers.Clipboard.SetDataObject(string.Empty);
					}
				}
				catch (System.Runtime.InteropServices.COMException)
				{
					// If clipboard access fails with a COM error, the whole clipboard is cleared
					// instead.
					Bellero.Infrastructure.Helpers.Clipboard.Clear();
				}
			}
		}

		[CoverageExclude]
		private void Shell_Loaded(object sender, RoutedEventArgs e)
		{
			this.ValidateLicense();
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (progressService.IsRunning)
			{
				progressService?.OnMainWindowActivated();
			}
		}

		[CoverageExclude]
		private void ShellWindowSourceInitialized(object sender, EventArgs e)
		{
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			// Restores the saved placement once the window has a handle; Shell_Closing saves it
			// back when a close is allowed.
			this.SetPlacement(Settings.Default.MainWindowPlaceMent);
		}

		[CoverageExclude]
		private void ValidateLicense()
		{
			var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			var dialogService = container?.Resolve<IDialogService>();
			var brickManager = container?.Resolve<IBrickManager>();
			// A new license manager is built on each load from container services, which are null
			// if the container resource is missing.
			ILicenseManager licenseManager = new LicenseManager(dialogService, brickManager);
			licenseManager.HandleVijeoXDLicense();
		}

		/// <summary>
		/// Explicit interface members forward to the window's own DataContext, IsLoaded and Show.
		/// </summary>
		object IView.DataContext
		{
			get { return this.DataContext; }
			set { this.DataContext = value; }
		}

		bool IShell.IsLoaded
		{
			get { return this.IsLoaded; }
		}

		void IShell.Show()
		{
			this.Show();
		}
	}
}
