/*
 * Backs a dialog for importing all groups of a recipe family from a folder. BrowseCommand asks the
 * dialog service for a folder, starting at the Personal folder, and stores the result in
 * SourceFolder, which raises change notification. The four mode flags are plain auto-properties
 * that raise no notification, and the constructor sets IsCreateNew and IsReplace to true.
 */
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.IO;
using System.Windows;

namespace Bellero.Modules.Recipes.ViewModels
{
   public class RecipeFamilyAllGroupsImportDialogViewModel : BindableBase
    {
        string _sourcefolder;
        IDialogService dialogService;
        public RecipeFamilyAllGroupsImportDialogViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            // Can-execute always returns true, so the command is never disabled.
            BrowseCommand = new DelegateCommand(HandleBrowseCommand, () => true);
            IsCreateNew = true;
            IsReplace = true;
        }

        public DelegateCommand BrowseCommand { get; private set; }

        [CoverageExcludeAttribute]
        void HandleBrowseCommand()
        {
            var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string selectedPath = dialogService.SelectFolderDialog(personal, string.Empty);
            // Directory.Exists returns false for null, empty or missing paths, so SourceFolder
            // keeps its old value in those cases.
            if (!Directory.Exists(selectedPath))
            {
                return;
            }
            SourceFolder = selectedPath;
        }

        public bool IsAdd { get; set; }

        public bool IsCreateNew { get; set; }

        public bool IsReplace { get; set; }

        public bool IsReplaceAdd { get; set; }

        public string SourceFolder
        {
            get { return _sourcefolder; }
            set
            {
                _sourcefolder = value;
                OnPropertyChanged(() => SourceFolder);
            }
        }
    }
}
