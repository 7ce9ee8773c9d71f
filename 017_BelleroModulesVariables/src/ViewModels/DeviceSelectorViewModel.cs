/*
 * Backs a dialog for picking a device from a tree. The view hands its tree list in through
 * LoadProject, which fills it with one fixed root device whose children are the names in
 * ContainerList. Selecting a node copies the node's Devices name into SymbolPath. OK is enabled
 * only when that name is non-empty and the node shows no visible children. OK and Cancel set
 * DialogResult to true or false and raise PropertyChanged for it. ContainerList must be assigned
 * before the tree loads, because the device list is built from it.
 */
using System.Reactive.Linq;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using SE.Swf.CommonControls.Tree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Bellero.Modules.Variables.Views.Controls;
using Bellero.Infrastructure.Helpers;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DeviceSelectorViewModel : IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        private readonly Color BgColor = Colors.Gainsboro;
        private bool _disableParentRowColor;
        private bool? _dialogResult;
        private TreeNode _selectedTreeNode;
        private TreeList _tempTree;
        private string _symbolPath;
        private readonly ISymbolLinkService symbolLinkService;
        private List<string> containerList;
        private ILocalizationFactory localizationFactory;
        private bool CanOkEnable;

        internal DeviceSelectorViewModel(ISymbolLinkService symbolLinkService)
        {
            // If the "IocContainer" resource is missing or is not an IUnityContainer,
            // localizationFactory stays null and DialogTitle returns null.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            localizationFactory = container?.Resolve<ILocalizationFactory>();
            this.symbolLinkService = symbolLinkService;
            if (_tempTree != null)
            {
                LoadProjectDevices();
            }
            // OK starts disabled because CanOkEnable defaults to false; the SelectedTreeNode
            // setter re-evaluates it and calls RaiseCanExecuteChanged.
            OkCommand = new DelegateCommand(HandleOkCommand, () => CanOkEnable);
            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            CloseCommand = new DelegateCommand(HandleCloseCommand, () => true);
            // The view passes the tree list control through this command, and GetLoadProject
            // stores it and builds the rows.
            LoadProject = new TreeListLoadedCommand(GetLoadProject);
        }

        public List<string> ContainerList
        {
            get { return containerList; }
            set { containerList = value; }
        }

        public bool DisableParentRowColor
        {
            get { return _disableParentRowColor; }
            set
            {
                _disableParentRowColor = value;
                OnPropertyChanged("DisableParentRowColor");
            }
        }

        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DialogResult"));
            }
        }

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        public DelegateCommand LoadCommand { get; set; }

        public string DialogTitle
        {
            get
            {
                return localizationFactory?.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly
                        + "DEVICE_SELECTOR");
            }
            // Assignments are ignored, so the title always comes from the localized
            // DEVICE_SELECTOR entry.
            set { }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand OkCommand { get; set; }

        public TreeListLoadedCommand LoadProject { get; set; }

        public TreeNode SelectedTreeNode
        {
            get { return _selectedTreeNode; }
            set
            {
                _selectedTreeNode = value;
                if (_selectedTreeNode != null)
                {
                    // A node whose Tag is not a Devices sets SymbolPath to null. A null node
                    // leaves the previous SymbolPath in place.
                    SymbolPath = (_selectedTreeNode?.Tag as Devices)?.Name;
                }
                OnPropertyChanged("SelectedTreeNode");
                // A null node disables OK even if SymbolPath still holds an old value, because
                // null?.VisibleChildrenCount == 0 is false. A named node with visible children
                // also keeps OK disabled, while a named childless node enables it.
                if (!string.IsNullOrEmpty(SymbolPath) && _selectedTreeNode?.VisibleChildrenCount == 0)
                {
                    CanOkEnable = true;
                    OkCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    CanOkEnable = false;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void HandleCancelCommand()
        {
            DialogResult = false;
        }

        private void GetLoadProject(object send)
        {
            // Only the first tree list received is stored; later calls reuse it and just rebuild
            // its rows.
            if (_tempTree == null)
            {
                _tempTree = send as TreeList;
            }

            LoadProjectDevices();
        }

        private void HandleCloseCommand()
        {
        }

        private void HandleOkCommand()
        {
            DialogResult = true;
        }

        private void GenerateTreeRows(IList<Devices> devices)
        {
            if (devices == null)
            {
                // Rejects a null list up front with an explicit NullReferenceException, before any
                // rows are touched.
                throw new NullReferenceException("Devices is null");
            }

            // Each device becomes one tree node wrapping an unnamed Devices, whose single child is
            // a copy of the device. The device's sub-devices are copied as grandchildren with
            // Name, Id and Type. For example, ContainerList ["A","B"] gives one row whose child
            // "Device1" has children A and B.
            foreach (var device in devices)
            {
                var rowVar = new Devices();
                var levelOneDevice = new Devices { Name = device.Name, Id = device.Id };
                // DevicesList must be non-null here, or Count throws; InitializeDevice always
                // assigns it.
                if (device.DevicesList.Count > 0)
                {
                    foreach (var stationDevice in device.DevicesList)
                    {
                        var childStationDevice = new Devices
                        {
                            Name = stationDevice.Name,
                            Id = stationDevice.Id,
                            Type = stationDevice.Type
                        };
                        levelOneDevice.Children.Add(childStationDevice);
                    }
                }

                rowVar.Children.Add(levelOneDevice);
                var rowNodeVar = new TreeNode(_tempTree, rowVar);
                _tempTree.CreateChildrenNodes(rowNodeVar);
            }
        }

        private void LoadProjectDevices()
        {
            if (_tempTree == null)
            {
                throw new NullReferenceException("Tree list is null");
            }

            // Existing rows are cleared first so that a repeated load does not duplicate the tree.
            _tempTree.Rows.Clear();
            var devices = new List<Devices>();
            devices.AddRange(InitializeDevice());
            GenerateTreeRows(devices);
        }

        private List<Devices> InitializeDevice()
        {
            var deviceList = new List<Devices>();
            var device = new Devices
            {
                Name = "Device1"
            };
            // This local list shadows the field, which is why the loop below reads
            // this.containerList.
            var containerList = new List<Devices>();
            // If ContainerList was never set, this foreach throws NullReferenceException. An empty
            // list yields "Device1" with no children.
            foreach (var data in this.containerList)
            {
                var tempDevice = new Devices
                {
                    Name = data
                };
                containerList.Add(tempDevice);
            }
            device.DevicesList = containerList;
            deviceList.Add(device);
            return deviceList;
        }

        public string SymbolPath
        {
            get
            {
                return _symbolPath;
            }
            set
            {
                _symbolPath = value;
                OnPropertyChanged("SymbolPath");
            }
        }

        /// <summary>
        /// CallerMemberName fills in the caller's name only when no argument is given; the setters
        /// in this class pass explicit names.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
