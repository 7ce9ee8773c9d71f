using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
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
    ///     Folder rename dialog
    /// </summary>
    public partial class FolderRenameDialog : IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Dialog result
        /// </summary>
        private bool? _dialogResult;

        /// <summary>
        /// Message service
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// Folder whose children are checked for existing names
        /// </summary>
        private IScreenFolderModel rootItem;

        /// <summary>
        ///     Constructor
        /// </summary>
        public FolderRenameDialog(Window parent, string message, string sourceName, IScreenFolderModel root)
        {
            // Set before InitializeComponent so the TextBox binding to NewFolderName resolves
            // against this dialog.
            DataContext = this;

            SourceFolderName = sourceName;
            NewFolderName = sourceName;
            rootItem = root;
            // The message service comes from the container stored as an application resource; if
            // that resource is missing the service stays null.
            Microsoft.Practices.Unity.IUnityContainer container = ResourceHelper.GetResource("IocContainer") as Microsoft.Practices.Unity.IUnityContainer;
            _messageService = container?.Resolve<IMessageBoxService>();
            // OK is always enabled; the name check happens only when it is pressed.
            OkCommand = new DelegateCommand(HandleOkCommand, () => true);
            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
                        
            DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "WND_FOLDERRENAME_TITLE");
            
            // MsgTextBlock exists only after InitializeComponent, so the message is applied after
            // this call.
            InitializeComponent();

            // Without a message the text block is collapsed so it takes no space in the dialog.
            if (!string.IsNullOrEmpty(message))
            {
                MsgTextBlock.Visibility = Visibility.Visible;
                MsgTextBlock.Text = message;
            }
            else
            {
                MsgTextBlock.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// New folder name
        /// </summary>
        public string NewFolderName { get; set; }

        /// <summary>
        ///     Cancel dialog command
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        ///     Close dialog command
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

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
        ///     Load dialog events
        /// </summary>
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        ///     Ok dialog command
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// Source folder name
        /// </summary>
        public string SourceFolderName { get; set; }

        /// <summary>
        ///     Event invoke if a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Event invoke if a property is changed
        /// </summary>
        /// <param name="e">Event arguments</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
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
            // Keeping the original name never triggers the check, so the user can confirm without
            // renaming.
            if (SourceFolderName != NewFolderName && IsExists(NewFolderName))
            {
                string message = string.Format(
                    CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "FOLDER_ALREADY_EXISTS"),
                    NewFolderName);
                // The second button is the default, so pressing Enter does not pick the first
                // answer.
                bool? result = _messageService.ShowMessage(
                    message,
                    LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_INFO_QUESTION"),
                    MessageType.Question,
                    DialogButtons.YesNoCancel,
                    DefaultMessageActionButton.SecondButton);
                // Yes keeps the dialog open for another name; No falls through and accepts the
                // taken name; Cancel closes the dialog with a negative result.
                if (result == true)
                {
                    return;
                }

                if (result == null)
                {
                    DialogResult = false;
                    return;
                }
            }

            DialogResult = true;
        }
        
        /// <summary>
        /// Only direct child folders of the root are compared, by exact case-sensitive match on
        /// Description; deeper levels and non-folder children are ignored.
        /// </summary>
        private bool IsExists(string name)
        {
            foreach (IScreenFolderModel item in rootItem.Children.OfType<IScreenFolderModel>())
            {
                if (item.Description == name)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
