using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using WPFLocalizeExtension.Extensions;
using Microsoft.Practices.Unity;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;

namespace Bellero.Modules.Project
{
    ///<summary>
    /// Interaction logic for ProjectSaveDialog.xaml
    ///</summary>
    public partial class ProjectSaveDialog : UserControl, IDialogViewModel, IDefaultWindow, INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Default constructor of <see cref="ProjectSaveDialog"/>
        /// </summary>
        /// <param name="projectName">name of the project.</param>
        /// <param name="projectLocation">Full path of the project file</param>
        /// <param name="projectExtension">Extension of the project file.</param>
        /// <param name="isSaveAsDialog">True if called from SaveAs menu; False if called from save project</param>
        public ProjectSaveDialog(string projectName, string projectLocation, string projectExtension, bool isSaveAsDialog)
        {
            //Initialize the properties.
            this.DataContext = this;
            this.SourceProjectName = projectName;
            this.SourceProjectLocaton = projectLocation;
            this.ProjectExtension = projectExtension;

            // Cuts the name at the last match of the extension, ignoring case, so "Plan.PRJ" with
            // ".prj" becomes "Plan". If the name does not contain the extension, LastIndexOf
            // returns -1 and Remove throws, so the caller must pass a name that ends with the
            // extension.
            this.NewProjectName = this.SourceProjectName.Remove(this.SourceProjectName.LastIndexOf(this.ProjectExtension, StringComparison.OrdinalIgnoreCase));
            this.NewProjectPath = projectLocation;

            isSaveAs = isSaveAsDialog;

            // If the container is not registered, both services stay null, and Browse or any
            // message would then throw.
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this._messageService = container != null ? container.Resolve<IMessageBoxService>() : null;
            this.dialogService = container != null ? container.Resolve<IDialogService>() : null;

            //Initialize commands.
            OkCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(HandleOkCommand, () => true);
            CancelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(HandleCancelCommand, () => true);

            BrowseCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(HandleBrowseCommand, () => true);

            //Set the window dimensions.
            this.ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();

            // The localized title is used when one is found. Otherwise it falls back to the
            // English text.
            if (isSaveAs)
            {
                this.DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MNU_SAVEAS_LABEL")
                                   ?? "Save As";
            }
            else
            {
                this.DialogTitle = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MNU_SAVE_LABEL")
                                   ?? "Save";
            }

            // Runs last, so bindings read the fully initialized properties on first load.
            InitializeComponent();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets and Sets the BrowseCommand.
        /// </summary>
        public Microsoft.Practices.Prism.Commands.DelegateCommand BrowseCommand { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Microsoft.Practices.Prism.Commands.DelegateCommand"/> for cancel command.
        /// </summary>
        public Microsoft.Practices.Prism.Commands.DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Microsoft.Practices.Prism.Commands.DelegateCommand"/> for the command on close.
        /// </summary>
        public Microsoft.Practices.Prism.Commands.DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Microsoft.Practices.Prism.Commands.DelegateCommand"/> for the command on ok.
        /// </summary>
        public Microsoft.Practices.Prism.Commands.DelegateCommand OkCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the current window's dimensions need to be based on its contents.
        /// </summary>
        public string ContentWidthHeight { get; set; }

        /// <summary>
        /// Gets or sets the dialog result of the window.
        /// </summary>
        public bool? DialogResult
        {
            get { return this._dialogResult; }
            set
            {
                this._dialogResult = value;
                // The hosting window watches this notification to close the dialog. Setting any
                // value, including false, raises it.
                this.OnPropertyChanged(new PropertyChangedEventArgs("DialogResult"));
            }
        }

        /// <summary>
        /// Gets or sets the dialog title.
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// Gets and sets the load command.
        /// </summary>
        public Microsoft.Practices.Prism.Commands.DelegateCommand LoadCommand { get; set; }

        /// <summary>
        /// Gets and sets the name for the new project.
        /// </summary>
        public string NewProjectName { get; set; }

        /// <summary>
        /// Gets and sets the path for the new project.
        /// </summary>
        public string NewProjectPath { get; set; }

        /// <summary>
        /// Gets or sets the project file extension.
        /// </summary>
        private string ProjectExtension { get; set; }

        /// <summary>
        /// Gets and sets the path for the source project.
        /// </summary>
        private string SourceProjectLocaton { get; set; }

        /// <summary>
        /// Gets and sets the name of the source project.
        /// </summary>
        private string SourceProjectName { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// The below EventHandler and the OnPropertychanged() with the argument can be used to notify the UI of change in values.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call this method to notify the UI of chnage in values of any property.
        /// </summary>
        /// <param name="e"></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is null, so it is checked before it is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        #endregion

        #region OnClickHandlers

        /// <summary>
        /// Handle the on click event of BrowseCommand
        /// </summary>
        private void HandleBrowseCommand()
        {
            string initialPath = this.NewProjectPath;
            string path = this.dialogService.SelectFolderDialog(initialPath, "New Project Location");

            // A cancelled or invalid folder choice leaves the current path unchanged.
            if (!Directory.Exists(path))
            {
                return;
            }

            this.NewProjectPath = path;
            // The property has no notifying setter, so the change must be raised by hand for the
            // textbox to update.
            this.OnPropertyChanged(new PropertyChangedEventArgs("NewProjectPath"));
        }

        private void HandleCancelCommand()
        {
            DialogResult = false;
        }

        /// <summary>
        /// Handle OkCommand Click Event.
        /// </summary>
        private void HandleOkCommand()
        {
            //Remove if nay training back slashes from the project path
            this.NewProjectPath = this.NewProjectPath.TrimEnd('\\');

            // The checks run in order, and only the first failing rule is reported. A path made
            // only of backslashes is empty after the trim and fails here.
            if (string.IsNullOrEmpty(this.NewProjectPath) || string.IsNullOrEmpty(this.NewProjectName))
            {
                string message = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_PROJECT_EMPTY");
                this._messageService.ShowMessage(message, DialogTitle, MessageType.Stop, null);
            }
            else if (this.NewProjectName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                string message = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_INVALID_FILENAME");
                this._messageService.ShowMessage(message, DialogTitle, MessageType.Stop, null);
            }
            else if (!Directory.Exists(this.NewProjectPath))
            {
                string message = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_INVALID_PROJECTLOCATION");
                this._messageService.ShowMessage(message, DialogTitle, MessageType.Stop, null);
            }
            else
            {
                // This check runs before any path is built. SaveProject repeats it for a new
                // target, and again after the user confirms a replacement.
                if (!ProjectPathValidationHelper.IsDirectoryWritable(this.NewProjectPath, this.NewProjectName + this.ProjectExtension))
                {
                    return;
                }

                // SourceProjectName already carries the extension, but NewProjectName does not, so
                // the extension is added back only to the new path.
                string sourceFilePath = Path.Combine(this.SourceProjectLocaton, this.SourceProjectName);
                string newFilePath = Path.Combine(this.NewProjectPath, this.NewProjectName + this.ProjectExtension);

                this.SaveProject(sourceFilePath, newFilePath);
            }
        }


        /// <summary>
        /// Method to save the current work set with the given path.
        /// </summary>
        /// <param name="sourceFilePath">Full path file name of the current work set.</param>
        /// <param name="newFilePath">Full path file name to save the current work set.</param>
        private void SaveProject(string sourceFilePath, string newFilePath)
        {
            string existingFullPath = Path.GetFullPath(sourceFilePath);
            string fullPath = Path.GetFullPath(newFilePath);
            // Both paths are resolved to full form first, so relative segments and case
            // differences cannot hide the fact that the target is the source file itself. In that
            // case the source is never deleted and the in-use check is skipped.
            bool isExistingFile = string.Compare(existingFullPath.ToUpper(CultureInfo.InvariantCulture), fullPath.ToUpper(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) == 0;


            // A new target gets a second writability check. On failure the location falls back to
            // the source folder, and the change is raised so the bound textbox shows the reset
            // path.
            if (!isExistingFile && !ProjectPathValidationHelper.IsDirectoryWritable(this.NewProjectPath, this.NewProjectName + this.ProjectExtension))
            {
                this.NewProjectPath = this.SourceProjectLocaton;
                this.OnPropertyChanged(new PropertyChangedEventArgs("NewProjectPath"));

                return;
            }

            if (isExistingFile || File.Exists(newFilePath))
            {
                // When the target is the source file but that file is not on disk yet, the dialog
                // closes as a plain save without asking about replacement.
                if (!File.Exists(newFilePath))
                {
                    this.DialogResult = true;
                    return;
                }
                else
                {
                    var message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_REPLACEPROJECT"), this.NewProjectName);
                    bool? result = this._messageService.ShowMessage(message, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_OVERWRITE_FILE_CONFIRMATION"), MessageType.OkCancel, null);
                    if (result.HasValue && result.Value)
                    {
                        // Set before the remaining checks. A later in-use, read-only or
                        // writability failure returns with it still true; only a failed delete
                        // clears it again.
                        this.IsProjectReplaced = true;

                        // The in-use check applies only to a different file. The open source
                        // project would otherwise be reported as in use against itself.
                        if (!isExistingFile && ProjectPathValidationHelper.IsProjectFileInUse(newFilePath, true))
                        {
                            return;
                        }

                        if (ProjectPathValidationHelper.IsProjectFileReadOnly(newFilePath, true))
                        {
                            return;
                        }

                        if (!ProjectPathValidationHelper.IsDirectoryWritable(this.NewProjectPath, this.NewProjectName + this.ProjectExtension))
                        {
                            return;
                        }

                        this.OnPropertyChanged(new PropertyChangedEventArgs("NewProjectPath"));

                        // The old file is removed only when it is a different file from the
                        // source. Saving in place keeps the file so the caller overwrites it.
                        if (!isExistingFile && File.Exists(newFilePath))
                        {
                            try
                            {
                                File.Delete(newFilePath);
                            }
                            catch (IOException ex)
                            {
                                // The replacement did not happen, so the flag is reset before the
                                // error is shown. The dialog then stays open with no result set.
                                this.IsProjectReplaced = false;
                                var errorMessage = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_SAVE_ERROR"), ex.Message);
                                var errorTitle = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_OVERWRITE_PROJECT_ERROR");

                                this._messageService.ShowMessage(errorMessage, errorTitle, MessageType.Error, null);

                                return;
                            }
                        }
                    }
                    else
                    {
                        //User pressed Cancel
                        return;
                    }
                }
            }

            // Reached for a new target that does not exist yet, or after a confirmed replacement
            // passed every check.
            this.DialogResult = true;
        }

        #endregion

        /// <summary>
        /// Variable for storing the value for the DialogResult Property.
        /// </summary>
        private bool? _dialogResult;
        private IMessageBoxService _messageService;
        private IDialogService dialogService;
        private bool isSaveAs;
        /// <summary>
        /// Read by the caller after the dialog closes to know that an existing project file was
        /// confirmed for replacement.
        /// </summary>
        public bool IsProjectReplaced;
    }
}
