using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// Base of a binding selector dialog that binds to a project object as a whole (a variable, a language text): the
    /// dialog's options are handed to <see cref="InitializeAsync"/>; choosing an item writes the binding's text
    /// (<see cref="CreateBindingText"/>), and OK hands back that binding of the options' kind.
    /// </summary>
    public abstract class BindingSourceSelectorViewModelBase : DialogViewModelBase
    {
        private string _bindingText;
        private bool _showNoItemFoundMessage;

        public BindingSelectorDialogOptions Options { get; private set; }

        public override DialogContext DialogContext { get; protected set; }

        public virtual bool IsSearchSupported => false;

        public virtual string SearchWatermark => null;

        /// <summary>Whether the dialog lets the user pick a converter for the binding.</summary>
        public virtual bool IsConverterSupported => Options?.ShowConverter == true;

        /// <summary>Whether the dialog lets the user pick the binding's mode.</summary>
        public virtual bool IsBindingModeSupported => Options?.ShowBindingMode == true;

        public string BindingText
        {
            get => _bindingText;
            set
            {
                if (SetProperty(ref _bindingText, value))
                {
                    OnCanCreateBindingChanged();
                }
            }
        }

        /// <summary>Whether a search found nothing (the dialog then says so).</summary>
        public bool ShowNoItemFoundMessage
        {
            get => _showNoItemFoundMessage;
            protected set => SetProperty(ref _showNoItemFoundMessage, value);
        }

        public async Task InitializeAsync(BindingSelectorDialogOptions options)
        {
            Options = options;
            await InitializeAsyncOverride().ConfigureAwait(true);
        }

        public abstract Task InitializeAsyncOverride();

        public abstract void Search(string searchText);

        /// <summary>The text of the binding to the item the user clicked; null when it names none.</summary>
        public abstract string CreateBindingText(object clickedItem);

        /// <summary>Whether OK can hand back a binding: there is a binding text.</summary>
        public virtual bool CanExecuteOk() => !string.IsNullOrEmpty(BindingText);

        /// <summary>The item chosen changed (also from code, after an item was added): its binding is the one to hand back.</summary>
        protected void OnSelectedItemChanged(SelectedItemChangedEventArgs e)
        {
            BindingText = CreateBindingText(e?.SelectedItem);
        }

        /// <summary>Whether the binding names a property of the object it reads (<see cref="BindingType.PropertyBinding"/>), not the object alone.</summary>
        protected bool IsBindingToProperty() => Options?.BindingType == BindingType.PropertyBinding;

        /// <summary>Makes the OK button ask again whether a binding can be handed back.</summary>
        protected void OnCanCreateBindingChanged() => OkCommand.InvalidateCanExecute();

        protected override bool CanExecuteOkCommand(object obj) => CanExecuteOk();

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext = new BindingDialogResult(new BindingValue(Options.BindingType, BindingText)) { DialogResult = true }.WithScreenOf(this);
            return Task.FromResult(true);
        }

        /// <summary>The screen whose objects the dialog shows; null while none (a selector over one screen sets it).</summary>
        public System.Guid? ScreenId { get; protected set; }

        /// <summary>Whether several objects can be chosen at once (<see cref="BindingSelectorDialogOptions.AllowMultiSelection"/>).</summary>
        public bool AllowMultiSelect => Options?.AllowMultiSelection == true;
    }

    /// <summary>The item a binding selector's list now has chosen; null for none.</summary>
    public class SelectedItemChangedEventArgs : System.EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public object SelectedItem { get; }
    }
}
