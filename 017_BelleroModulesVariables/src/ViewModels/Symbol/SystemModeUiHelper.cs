using Bellero.Core.ApplicationServices;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Modules.Variables.Views;
using Equipment = Domain.Core.SystemArchitecture.Equipment;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Domain.Core.SystemArchitecture;
using SE.Swf.CommonControls.Tree;
using SE.Swf.DeviceExplorer.Models;
using SymbolSharing.SymbolSharingModule;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
	/// <summary>
	/// This class is a tool for Variables module in order to open Device Selector for system modes
	/// </summary>
	public static class SystemModeUiHelper
	{
		/// <summary>
		/// Opens the Device Explorer dialog for selecting a device in the system mode.
		/// </summary>
		/// <param name="uiServiceProvider">Provides UI services.</param>
		/// <param name="equipment">The parent equipment to use for the device selection.</param>
		/// <param name="selectedFormat">The selected symbol file format.</param>
		/// <param name="scanRates">List of available ScanRates.</param>
		/// <param name="systemModeInfo">The information of a currently selected system mode.</param>
		/// <returns>A tuple containing the symbol file path, scan rate, and system mode info.</returns>
		public static (string FilePath, string SelectedScanRate, string SystemModeInfo) OpenSystemDeviceExplorer(IUIServiceProvider uiServiceProvider, Equipment equipment,
			SymbolFileInformation selectedFormat, IEnumerable<string> scanRates, string systemModeInfo)
		{
			if (uiServiceProvider == null)
			{
				throw new System.ArgumentNullException(nameof(uiServiceProvider));
			}

			var dataContext = new DeviceExplorerContentPresenterViewModel(uiServiceProvider, equipment, selectedFormat, scanRates, systemModeInfo);
			var topologyContentPresenter = new DeviceExplorerContentPresenter
			{
				DataContext = dataContext
			};

			var dialogService = uiServiceProvider.Resolve<IDialogService>();
			var viewInfo = new DialogViewInfo(topologyContentPresenter, dataContext, new DialogOptions
			{
				DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "DEVICE_SELECTOR"),
				ResizeMode = ResizeMode.NoResize
			});

			//open the selected system device node in the Device Explorer viewmodel
			topologyContentPresenter.Loaded += DeviceExplorerContentPresenterView_Loaded;

			// A missing dialog service leaves the result null, so the method falls through to
			// three empty strings instead of throwing.
			var dialog = dialogService?.ShowDialog(viewInfo, System.Windows.Application.Current.MainWindow);

			// Any outcome other than an explicit true, including cancel or a null result, yields
			// three empty strings, which callers read as "nothing chosen".
			return dialog is {DialogResult: true} ? (dataContext.SymbolPath, dataContext.SelectedScanRate, dataContext.SystemModeInfo) : (string.Empty, string.Empty, string.Empty);

			
		}

		/// <summary>
		/// Handles the Loaded event for the DeviceExplorerContentPresenter view.
		/// Navigates to and selects the saved system device node.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private static void DeviceExplorerContentPresenterView_Loaded(object sender, RoutedEventArgs e)
		{
			var view = sender as DeviceExplorerContentPresenter;

			if (view == null)
			{
				return;
			}

			var systemModeInfo = (view.DataContext as DeviceExplorerContentPresenterViewModel)?.SystemModeInfo;

			//wait until the tree has been rendered before looking for its items
			System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
			{
				// The saved info is read as "root/child" device names; only the first and last
				// segments are used, so any middle segments are ignored.
				var systemInfoSplit = systemModeInfo?.Split('/');

				// A value without a slash names no child node, so the tree is left with no
				// preselection.
				if (systemInfoSplit == null || systemInfoSplit.Length <= 1)
				{
					return;
				}

				//collect the list of all tree list items
				var treeListItems = view.FindVisualChildren<TreeListItem>().ToList();

				//find the root node for the currently selected device
				var itemsource = treeListItems.FirstOrDefault(t => t.Content is SystemDevice device && device.Name == systemInfoSplit.First() && device.Children.Count > 0)?.Content as SystemDevice;

				//find child node we need according to system mode info
				var childNode = itemsource?.Children.FirstOrDefault(c => c is SystemDevice device && device.Name == systemInfoSplit.Last());
				//exit if not found - selected node is not part of the system mode, whereas system mode might be selected
				if (childNode is not SystemDevice childDevice || childDevice.Device == null)
				{
					return;
				}

				//select the node
				var lbi = treeListItems.FirstOrDefault(t => t.Content is SystemDevice device && device.Device != null && device.Device.Id == childDevice.Device.Id);
				if (lbi != null)
				{
					lbi.IsSelected = true;
				}
			}, DispatcherPriority.ContextIdle);
		}

		/// <summary>
		/// Opens a modal window containing project browser.
		/// </summary>
		/// <param name="uiServiceProvider">Provides UI services.</param>
		/// <param name="containerList">The list of element names that defines a container</param>
		/// <returns>The formated list of <paramref name="containerList"/></returns>
		public static string OpenDeviceSelector(IUIServiceProvider uiServiceProvider, IList<string> containerList)
		{
			if (uiServiceProvider == null)
			{
				throw new System.ArgumentNullException(nameof(uiServiceProvider));
			}

			var dataContext = new DeviceSelectorViewModel(containerList);

			var topologyContentPresenter = new DeviceSelector
			{
				DataContext = dataContext
			};

			var dialogService = uiServiceProvider.Resolve<IDialogService>();
			var viewInfo = new DialogViewInfo(topologyContentPresenter, dataContext, new DialogOptions
			{
				DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "DEVICE_SELECTOR"),
				ResizeMode = ResizeMode.NoResize
			});

			var dialog = dialogService?.ShowDialog(viewInfo, System.Windows.Application.Current.MainWindow);
			// Cancel, a missing dialog service or any non-true result gives an empty string rather
			// than null.
			return dialog is { DialogResult: true } ? dataContext.SymbolPath : string.Empty;
		}

		/// <summary>
		/// A tool method that is able to return the <see cref="ImportSymbolDialogContext"/> with CustomDisplayPath
		/// </summary>
		/// <param name="uiServiceProvider">Provides UI services.</param>
		/// <param name="selectedEquipment">The parent equipment to use for the device selection.</param>
		/// <param name="selectedFormat">The selected symbol file format.</param>
		/// <param name="scanRates">List of available ScanRates.</param>
		/// <param name="systemModeInfo">The information of a currently selected system mode.</param>
		/// <returns><see cref="ImportSymbolDialogContext"/></returns>
		public static ImportSymbolDialogContext ShowDialog(IUIServiceProvider uiServiceProvider, Equipment selectedEquipment, SymbolFileInformation selectedFormat, IEnumerable<string> scanRates, string systemModeInfo)
		{
			// Success is judged by the returned system mode info alone, so a cancelled explorer,
			// which returns empty strings, gives a false DialogResult.
			ImportSymbolDialogContext ShowDialogLocal()
			{
				var (filePath, scanRate, modeInfo) = OpenSystemDeviceExplorer(uiServiceProvider, selectedEquipment, selectedFormat, scanRates, systemModeInfo);
				return new ImportSymbolDialogContext
				{
					SourceFileName = filePath,
					SelectedFormat = selectedFormat,
					ScanRate = scanRate,
					DialogResult = (!string.IsNullOrEmpty(modeInfo)),
					SystemModeInfo = modeInfo
				};
			}

			return ShowDialogLocal();
		}
	}
}
