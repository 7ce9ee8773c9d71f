/*
 * Backs a dialog for importing a single recipe group file. BrowseCommand asks the dialog service
 * for a CSV or text file and stores a non-null result in FileToImport, which raises change
 * notification. The service comes from the IocContainer application resource instead of the
 * constructor, and dialogService stays null if that resource is missing or is not a container.
 */
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System.Windows;

namespace Bellero.Modules.Recipes.ViewModels
{
   public class RecipeFamilyGroupImportDialogViewModel : BindableBase
    {
        string _fileToImport;
        IDialogService dialogService;
        public RecipeFamilyGroupImportDialogViewModel()
        {
            var _container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            dialogService = _container?.Resolve<IDialogService>();
            BrowseCommand = new DelegateCommand(HandleBrowseCommand, () => true);
        }

        public DelegateCommand BrowseCommand { get; private set; }

        [CoverageExcludeAttribute]
        void HandleBrowseCommand()
        {
            // An empty initial path is passed, with a filter that offers only CSV and text files.
            string path = dialogService.OpenFileDialog(string.Empty, "CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt");
            // A null result leaves FileToImport as it was.
            if (path != null)
            {
                FileToImport = path;
            }
        }

        public string FileToImport
        {
            get { return _fileToImport; }
            set
            {
                _fileToImport = value;
                OnPropertyChanged(() => FileToImport);
            }
        }
    }
}
