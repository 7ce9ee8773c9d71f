using System.Linq;
using System.Windows.Input;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Prism.Commands;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// An editor of a file path: its browse button opens the open-file dialog, and the file the user picks becomes the
    /// value when <see cref="IsValidValue"/> takes it.
    /// </summary>
    public class FileBrowserPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public FileBrowserPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
            BrowseCommand = new DelegateCommand(_ => ShowFileBrowser());
        }

        /// <summary>Opens the open-file dialog.</summary>
        public ICommand BrowseCommand { get; }

        /// <summary>The options of the open-file dialog (its filter).</summary>
        protected virtual OpenFileDialogOptions GetDialogOptions() => new OpenFileDialogOptions();

        protected virtual void ShowFileBrowser()
        {
            var dialogService = UIServiceProvider.Instance.Resolve<IDialogService>();
            var result = dialogService.ShowOpenFileDialog(GetDialogOptions());
            if (result == null || !result.Any() || !IsValidValue(result[0]))
            {
                return;
            }

            Value = result[0];
        }

        /// <summary>Whether the editor takes <paramref name="value"/> (a picked file).</summary>
        protected virtual bool IsValidValue(object value) => true;
    }
}
