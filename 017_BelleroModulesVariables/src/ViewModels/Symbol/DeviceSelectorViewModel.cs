using System.Collections.Generic;
using Bellero.Core.ApplicationServices;
using SE.Swf.CommonControls.Tree;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    /// <summary>
    /// Dialog in which the user picks the container of a symbol file that the import reads its symbols from.
    /// </summary>
    public class DeviceSelectorViewModel : DialogViewModelBase
    {
        private readonly IList<string> _containerList;
        private string _symbolPath;

        public DeviceSelectorViewModel(IList<string> containerList)
        {
            _containerList = containerList ?? new List<string>();
        }

        public override DialogContext DialogContext { get; protected set; } = new DialogContext();

        /// <summary>The container picked; null until one is.</summary>
        public string SymbolPath
        {
            get => _symbolPath;
            set => SetProperty(ref _symbolPath, value);
        }

        /// <summary>Lists the containers in the view's tree once it is loaded; picking a row picks its container.</summary>
        public void OnTreeLoadedExecute(TreeList tree)
        {
            if (tree == null)
            {
                return;
            }

            tree.ItemsSource = _containerList;
            tree.SelectionChanged += (sender, args) => SymbolPath = tree.SelectedItem as string;
        }

        protected override bool CanExecuteOkCommand(object obj) => !string.IsNullOrEmpty(SymbolPath);

        protected override System.Threading.Tasks.Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext = new DialogContext { DialogResult = true };
            return base.ExecuteOkAsync(obj);
        }
    }
}
