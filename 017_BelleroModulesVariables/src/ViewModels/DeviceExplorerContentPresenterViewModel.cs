/*
 * Backs a device selector dialog that hosts the system's device explorer control, lists the
 * supported file formats of the given equipment and tracks the chosen device's symbol path. The
 * constructor resolves the mode properties from the application container and obtains the explorer
 * control. It initializes the control with the participant project reference and DeviceFilter,
 * then subscribes to its selection event. Equipment, commands and formats are set up only when
 * that control exists. OK and Cancel set DialogResult to true or false, each raising a change
 * notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Project.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using SE.Swf.DeviceExplorerUI;
using SE.Swf.T2TSystemEnvironment;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DeviceExplorerContentPresenterViewModel : IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        private bool? _dialogResult;
        private ObservableCollection<IEquipment> _equipmentList;
        /// <summary>
        /// Backs FormatList; stays null when no explorer control was found, since only that
        /// constructor branch builds it.
        /// </summary>
        private List<string> filter;
        private IUnityContainer ioc;
        /// <summary>
        /// Resolved once in the constructor; supplies the participant project reference, the invoke
        /// context and the ToolId that DeviceFilter compares against.
        /// </summary>
        private ISystemModeProperties ptn;
        private IEquipment selectedEquipment;
        private ISystemDeviceExplorerUserControl userControl;
        private ILocalizationFactory localizationFactory;

        public DeviceExplorerContentPresenterViewModel(ObservableCollection<IEquipment> equipmentList, IEquipment equipment, string selectedFormat, ILocalizationFactory localizationFactory)
        {
            ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            ptn = ioc.Resolve<ISystemModeProperties>();
            this.localizationFactory = localizationFactory;
            var participantProjectReference = ptn.ParticipantProjectReference;
            // A missing link anywhere in this chain short-circuits to null, and then the dialog
            // gets no commands, equipment or formats.
            userControl = ptn.SystemProjectExplorerInvokeContext?.SystemFacade?.Views
                .GetUserControl<ISystemDeviceExplorerUserControl>().Value;

            if (userControl != null)
            {
                userControl?.Initialize(participantProjectReference, DeviceFilter);
                // The handler keeps SymbolPath in step with the device selected in the control.
                userControl.OnSelectedDeviceChangedEvent += UserControl_OnSelectedDeviceChangedEvent;
                _equipmentList = equipmentList;
                SelectedEquipment = equipment;

                // CanExecute always returns true for each of these commands.
                OkCommand = new DelegateCommand(HandleOkCommand, () => true);
                CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
                CloseCommand = new DelegateCommand(HandleCloseCommand, () => true);
                //Get Supported file Formats
                GetSupportedFileFormats(equipment, selectedFormat);
            }
        }

        #region Device Filter

        public bool DeviceFilter(string toolId, string deviceType)
        {
            //System Defines: show only corresponding tool id.
            if (ptn.ToolId == toolId)
                return true;

            return false; 
        }
        #endregion

        #region Command Handlers

        void HandleCancelCommand()
        {
            DialogResult = false;
        }
        #endregion

        #region User Defined Properties
        
        public object Content
        {
            get
            {
                return userControl;
            }
        }

        /// <summary>
        /// Setting it always raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DialogResult"));
            }
        }

        public ObservableCollection<IEquipment> EquipmentList
        {
            get { return _equipmentList; }
        }

        /// <summary>
        /// Null until GetSupportedFileFormats runs, which happens only when the explorer control
        /// was found.
        /// </summary>
        public List<string> FormatList
        {
            get
            {
                return filter;
            }
        }

        public IEquipment SelectedEquipment
        {
            get { return selectedEquipment; }
            set
            {
                selectedEquipment = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedEquipment"));
            }
        }
        public string SelectedFormat { get; set; }
        public string SymbolPath { get; set; }

        #endregion

        #region Methods and Event Implementation
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Splits the equipment's config string on ';' and keeps the text before the first '|' of
        /// each part, so "CSV|*.csv;XML|*.xml" gives CSV and XML. Each part must contain '|', or
        /// Substring throws.
        /// </summary>
        void GetSupportedFileFormats(IEquipment equipment,string selectedFormat)
        {
            var sFilter = SymbolLinkHelper.GetEquipmentNameForConfig(equipment)?.Split(';');
            filter = new List<string>();
            // Split always returns at least one element, so this is false only when the config
            // string is null, and then SelectedFormat stays null.
            if (sFilter != null && sFilter.Any())
            {
                foreach (var s in sFilter)
                {
                    filter.Add(s.Substring(0, s.IndexOf('|')));
                }
                SelectedFormat = selectedFormat;
            }
        }

        void HandleCloseCommand()
        {
        }

        private void HandleOkCommand()
        {
            DialogResult = true;
        }
        /// <summary>
        /// The sender argument is ignored; the selection is read from the hosted control through
        /// Content.
        /// </summary>
        void UserControl_OnSelectedDeviceChangedEvent(object sender, EventArgs e)
        {
            ISystemDeviceExplorerUserControl castSenderToUserControl = Content as ISystemDeviceExplorerUserControl;
            // Leaves the path null when the selected device has no symbol path.
            // SymbolPath raises no change notification.
            SymbolPath = string.IsNullOrWhiteSpace(castSenderToUserControl?.SelectedDevice?.SymbolPath) ? null : castSenderToUserControl.SelectedDevice.SymbolPath;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }
        public DelegateCommand LoadCommand { get; set; }
        public DelegateCommand OkCommand { get; set; }
        #endregion

        #region IDialogViewModel Implementation
        /// <summary>
        /// Looked up under DEVICE_SELECTOR in the variable localization resources; null when no
        /// factory was given. The setter discards any value.
        /// </summary>
        public string DialogTitle
        {
            get { return localizationFactory?.GetLocalizedValue<string>($"{Infrastructure.Constants.Localization.VariableLocalizationAssembly}DEVICE_SELECTOR"); }
            set
            {
            }
        }
        #endregion
    }
}
