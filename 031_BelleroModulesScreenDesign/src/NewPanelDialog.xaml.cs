using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;
using SizeToContent = Bellero.Infrastructure.Defines.SizeToContent;
using Localization = Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    ///     Interaction logic for NewPanelDialog.xaml
    /// </summary>
    public partial class NewPanelDialog : IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// Contents type
        /// </summary>
        private const string Contents = "Content";

        /// <summary>
        /// Contents type
        /// </summary>
        private const string ContentsFolder = "ContentsFolder";

        /// <summary>
        /// Screen type
        /// </summary>
        private const string Screen = "Screen";

        /// <summary>
        /// Screens type
        /// </summary>
        private const string ScreensFolder = "ScreensFolder";

        /// <summary>
        /// Dialog result
        /// </summary>
        private bool? _dialogResult;

        /// <summary>
        /// Message service
        /// </summary>
        private IMessageBoxService _messageService;
        
        /// <summary>
        /// Is new panel
        /// </summary>
        private bool isNewPanel;

        /// <summary>
        /// New panel id
        /// </summary>
        private int newScreenId;

        /// <summary>
        /// Panel id text
        /// </summary>
        private string panelIdText;

        /// <summary>
        /// Existing panel ids
        /// </summary>
        private IEnumerable<int> scrnList;

        /// <summary>
        /// Selected container
        /// </summary>
        private KeyValuePair<string, string> selectedContainer;

        private Dictionary<string, string> containerTypes = new Dictionary<string, string>();

        /// <summary>
        ///     Constructor
        /// </summary>
        public NewPanelDialog(ReadOnlyObservableCollection<IPropertyObject> containerType, IEnumerable<int> screenList, bool isNewPanel, string type = "")
        {
            DataContext = this;

            // Stored before the bindings are created, since IsNewPanel only reads this field and
            // raises no change.
            this.isNewPanel = isNewPanel;
            Microsoft.Practices.Unity.IUnityContainer container = ResourceHelper.GetResource("IocContainer") as Microsoft.Practices.Unity.IUnityContainer;
            _messageService = container?.Resolve<IMessageBoxService>();
            // OK is enabled only while the id is inside PanelIdMin..PanelIdMax.
            OkCommand = new DelegateCommand(HandleOkCommand, () => CanExecuteOkCommand());
            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();

            // Unknown or empty types fall back to the panel title, the same as screens.
            switch (type)
            {
                case ScreensFolder:
                case Screen:
                    DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "WND_NEWPANEL_TITLE");
                    break;
                case ContentsFolder:
                case Contents:
                    DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "WND_NEWCONTENT_TITLE");
                    break;
                default:
                    DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "WND_NEWPANEL_TITLE");
                    break;
            }

            // These fields must be set before SetNewScreenId and InitializeComponent, which read
            // scrnList and bind to PanelIdText.
            panelIdText = GetDialogLabel(isNewPanel, type);
            scrnList = screenList;
            // Runs before InitializeComponent so the up-down control starts on a free id;
            // OkCommand must already exist because the NewScreenId setter calls it.
            SetNewScreenId();
            InitializeComponent();

            InitializeControl(containerType, screenList);
        }

        /// <summary>
        /// Gets dialog label for new panel/container
        /// </summary>
        /// <param name="isNew">Is new panel/container</param>
        /// <param name="type">Type</param>
        /// <returns>Localized label</returns>
        private string GetDialogLabel(bool isNew, string type)
        {
            string labelKey;

            // New items get an id label; pasted items get a paste label instead, each split into
            // content and screen variants.
            if (isNew)
            {
                if (type == ContentsFolder || type == Contents)
                {
                    labelKey = "TBL_NEWPANELCONTENT_ID_LABEL";
                }
                else
                {
                    labelKey = "TBL_NEWPANEL_ID_LABEL";
                }
            }
            else
            {
                if (type == ContentsFolder || type == Contents)
                {
                    labelKey = "DLG_LBL_CONTENT_PASTE";
                }
                else
                {
                    labelKey = "DLG_LBL_SCREEN_PASTE";
                }
            }

            return LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + labelKey);
        }

        /// <summary>
        ///     Event invoke if a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Cancel dialog command
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        ///     Close dialog command
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        ///     Container types
        /// </summary>
        public Dictionary<string, string> ContainerTypes
        {
            get
            {
                return containerTypes;
            }

            set
            {
                containerTypes = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ContainerTypes"));
            }
        }

        /// <summary>
        ///     The content width and height of window
        /// </summary>
        public string ContentWidthHeight { get; set; }

        /// <summary>
        ///     Dialog result property, false if cancel, true if ok
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }

            set
            {
                _dialogResult = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DialogResult"));
            }
        }

        /// <summary>
        ///     Window title property
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is new panel.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is new panel; otherwise, <c>false</c>.
        /// </value>
        public bool IsNewPanel
        {
            get
            {
                return isNewPanel;
            }
        }

        /// <summary>
        ///     Load dialog events
        /// </summary>
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        ///     New panel ID
        /// </summary>
        public int NewScreenId
        {
            get
            {
                return newScreenId;
            }

            set
            {
                newScreenId = value;
                OnPropertyChanged(new PropertyChangedEventArgs("NewScreenId"));
                // Re-evaluates the OK button whenever the id changes, since its enablement depends
                // on the range check.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     Ok dialog command
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        ///     Panel id max
        /// </summary>
        public int PanelIdMax
        {
            get
            {
                // Together with PanelIdMin this bounds both the up-down control and the OK check,
                // e.g. 1 to 19999.
                return 19999;
            }
        }

        /// <summary>
        ///     Panel id min
        /// </summary>
        public int PanelIdMin
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        ///     Panel id range tool tip
        /// </summary>
        public string PanelIdRangeToolTip
        {
            get
            {
                // Gives a tooltip like "1 -  19999".
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} -  {1}",
                    PanelIdMin,
                    PanelIdMax);
            }
        }

        /// <summary>
        ///     String type of the panel id text shown on left/ of the text box
        /// </summary>
        public string PanelIdText
        {
            get
            {
                return panelIdText;
            }
        }

        /// <summary>
        ///     Selected container
        /// </summary>
        public KeyValuePair<string, string> SelectedContainer
        {
            get
            {
                return selectedContainer;
            }

            set
            {
                selectedContainer = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedContainer"));
            }
        }

        /// <summary>
        ///     Event invoke if a property is changed
        /// </summary>
        /// <param name="e">Event arguments</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        ///     Check if the panel id number is valid
        /// </summary>
        /// <returns>True/ False</returns>
        private bool CanExecuteOkCommand()
        {
            return NewScreenId >= PanelIdMin
                && NewScreenId <= PanelIdMax;
        }

        /// <summary>
        ///     Handle cancel command
        /// </summary>
        private void HandleCancelCommand()
        {
            DialogResult = false;
        }

        /// <summary>
        ///     Handle ok command
        /// </summary>
        private void HandleOkCommand()
        {
            // Taken ids are checked only on OK; the range check alone cannot catch them.
            if (scrnList.Contains(NewScreenId))
            {
                var message = string.Format(
                  CultureInfo.InvariantCulture,
                  LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "PANEL_ID_ALREADY_EXISTS"),
                  NewScreenId);

                _messageService.ShowMessage(
                    message,
                    LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_ERROR"),
                    MessageType.Error);

                // After the error the id jumps to the lowest free one, dropping what the user
                // typed, and the dialog stays open.
                SetNewScreenId();
            }
            else
            {
                // The combo box selection is copied explicitly before the dialog closes.
                SelectedContainer = (KeyValuePair<string, string>)ContainerTypeComboBox.SelectedItem;
                DialogResult = true;
            }
        }

        /// <summary>
        ///     Initialize control
        /// </summary>
        /// <param name="container_type">Container types</param>
        /// <param name="scrn_list">Existing panel ids</param>
        private void InitializeControl(ReadOnlyObservableCollection<IPropertyObject> container_type, IEnumerable<int> scrn_list)
        {
            foreach (IPropertyObject item in container_type)
            {
                // Each type is shown by its localized description, falling back to the raw
                // description when no translation exists.
                string enumDescriptionValue = EnumHelper.GetEnumDescriptionAttributeValue(item.Type);
                string localized = LocExtension.GetLocalizedValue<string>(
                        Localization.PropertyInspectorLocalizationAssembly
                        + enumDescriptionValue) ?? enumDescriptionValue;

                // The type is the dictionary key, so a repeated type makes Add throw.
                containerTypes.Add(item.Type, localized);
            }

            // Preselects the first type; with no types this is a default pair with null key and
            // value.
            SelectedContainer = ContainerTypes.FirstOrDefault();
        }

        /// <summary>
        ///     Set new sreen id
        /// </summary>
        private void SetNewScreenId()
        {
            // Picks the lowest id from 1 upward not already used, e.g. with 1, 2, 4 taken it picks
            // 3; if all are taken the id stays unchanged.
            for (int i = PanelIdMin; i <= PanelIdMax; i++)
            {
                if (!scrnList.Contains(i))
                {
                    NewScreenId = i;
                    break;
                }
            }
        }
    }
}
