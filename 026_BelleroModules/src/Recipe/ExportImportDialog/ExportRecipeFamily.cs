/*
 * View model for the recipe family export dialog. It offers the save-as types from
 * ExportSaveAsType, the field delimiters shown by localized description, and an export folder the
 * user can change through a folder picker. The folder starts from a static default shared by all
 * instances. Confirming with OK overwrites that default, so the next dialog opened in the same
 * process starts in the chosen folder.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.Recipe.Constants;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.ExportImportDialog
{
    public class ExportRecipeFamily : BindableBase, IDialogViewModel, IDefaultWindow
    {
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand LoadCommand { get; set; }
        public DelegateCommand BrowseCommand { get; set; }
        private IApplicationEnvService _appEnvService;
        public string RecipeFamilyExportFolder { get; set; }
        public List<string> SaveAsTypes { get; set; }
        private string _selectedSaveAsType;
        private Bellero.Infrastructure.Interfaces.Services.IDialogService dialogService;
        public string SelectedSaveAsType
        {
            get => _selectedSaveAsType;
            set
            {
                _selectedSaveAsType = value;
                OnPropertyChanged("SelectedSaveAsType");
            }
        }
        public List<string> FieldDelimiters { get; set; }
        Dictionary<string, string> displayNameEnumDict;
        /// <summary>
        /// If the current project file name begins with this text, compared without regard to case,
        /// SetFolderPath uses the personal documents folder.
        /// </summary>
        string DeFaultProjectName = "_-~temp";

        public ExportRecipeFamily(Bellero.Infrastructure.Interfaces.Services.IDialogService dialogService)
        {
            // Enum.GetNames returns names in value order, so this list is ["Txt", "Csv"] and the
            // default chosen below is "Txt".
            SaveAsTypes = Enum.GetNames(typeof(Enums.ExportSaveAsType)).ToList();
            SetFolderPath();
            CreateFileDelimeterList();
            ContentWidthHeight = Bellero.Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
            OkCommand = new DelegateCommand(HandleOkCommand);
            CancelCommand = new DelegateCommand(HandleCancelCommand);
            BrowseCommand = new DelegateCommand(HandleBrowseCommand, () => true);
            this.dialogService = dialogService;
            // Assigned straight to the field, so no change notification is raised during
            // construction.
            _selectedSaveAsType = SaveAsTypes.First();
            // Stores the enum name of the first display name, as the setter would.
            _selectedFieldDelimiterType = displayNameEnumDict[FieldDelimiters.First()];
        }
        [Bellero.Utilities.CoverageExcludeAttribute]
        void HandleBrowseCommand()
        {
            string tempFolderPath = RecipeFamilyExportFolder;
            string folderNamePath = dialogService.SelectFolderDialog(tempFolderPath, string.Empty);
            // A null, empty or nonexistent path fails Directory.Exists and leaves the export
            // folder unchanged.
            if (!Directory.Exists(folderNamePath))
            {
                return;
            }

            RecipeFamilyExportFolder = folderNamePath;
            // RecipeFamilyExportFolder is an auto-property, so the view sees the new path only
            // because of this explicit notification.
            OnPropertyChanged("RecipeFamilyExportFolder");
        }
        /// <summary>
        /// Builds the display list and a map from display text back to enum name, both in
        /// declaration order, so the first entry belongs to Tab. The display text is the localized
        /// description, or the raw description when the lookup returns null. Dictionary.Add throws
        /// if two members end up with the same text.
        /// </summary>
        private void CreateFileDelimeterList()
        {
            FieldDelimiters = new List<string>();
            displayNameEnumDict = new Dictionary<string, string>();
            List<string> enumNames = Enum.GetNames(typeof(Enums.FieldDelimiter)).ToList();
            foreach (string name in enumNames)
            {
                string descriptionAttribute = EnumHelper.GetEnumDescriptionAttributeValue(name);
                string localizedDescriptionAttribute = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + descriptionAttribute) ?? descriptionAttribute;
                displayNameEnumDict.Add(localizedDescriptionAttribute, name);
                FieldDelimiters.Add(localizedDescriptionAttribute);
            }
        }

        /// <summary>
        /// Takes the container from application resources. If the container or the service is
        /// missing, it uses the personal folder and leaves the static default untouched.
        /// </summary>
        void SetFolderPath()
        {
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            _appEnvService = container?.Resolve<IApplicationEnvService>();
            if (_appEnvService != null)
            {
                if (_appEnvService.CurrentProjectFileName.StartsWith(DeFaultProjectName, StringComparison.OrdinalIgnoreCase))
                {
                    RecipeFamilyDefaultExportFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    // The remembered folder is replaced by the project path only while it is unset
                    // or equal to the personal folder. For example, on the first open with project
                    // path P the default is empty, so it becomes P. After the user picks D and
                    // confirms, the next open keeps D.
                    if (RecipeFamilyDefaultExportFolder == string.Empty ||
                        RecipeFamilyDefaultExportFolder == Environment.GetFolderPath(Environment.SpecialFolder.Personal))
                    {
                        if (RecipeFamilyDefaultExportFolder != _appEnvService.CurrentProjectPath)
                            RecipeFamilyDefaultExportFolder = _appEnvService.CurrentProjectPath;
                    }
                }
                RecipeFamilyExportFolder = RecipeFamilyDefaultExportFolder;
            }
            else
            {
                RecipeFamilyExportFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// Static, so it outlives each dialog and carries the last confirmed folder to the next
        /// one.
        /// </summary>
        static string RecipeFamilyDefaultExportFolder = string.Empty;

        private string _selectedFieldDelimiterType;

        public string SelectedFieldDelimiterType
        {
            get
            {
                return _selectedFieldDelimiterType;
            }
            set
            {
                string convertedValue;
                // Display text missing from the map stores null, and a null value makes
                // TryGetValue throw ArgumentNullException.
                displayNameEnumDict.TryGetValue(value, out convertedValue);
                _selectedFieldDelimiterType = convertedValue;
                OnPropertyChanged("SelectedFieldDelimiterType");
            }
        }

        private Nullable<bool> _dialogResult;
        public Nullable<bool> DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        public string DialogTitle
        {
            get { return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPEFAMILY_EXPORT"); }
            set { }
        }
        

        private void HandleCancelCommand()
        {
            DialogResult = false;
        }

        private void HandleOkCommand()
        {
            // Only a confirmed dialog updates the shared default; Cancel leaves it as it was.
            RecipeFamilyDefaultExportFolder = RecipeFamilyExportFolder;
            DialogResult = true;
        }
    }
}
