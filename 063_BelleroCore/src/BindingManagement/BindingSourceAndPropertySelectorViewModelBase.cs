using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// Base of a binding selector dialog that binds to a property of a project object: the dialog's options are handed
    /// to <see cref="InitializeAsync"/>; choosing an object lists its properties, choosing one of them writes the
    /// binding's text (<see cref="GetBindingText"/>), and OK hands back that binding of the options' kind.
    /// </summary>
    public abstract class BindingSourceAndPropertySelectorViewModelBase : DialogViewModelBase
    {
        private PropertyObject _selectedItem;
        private IList<string> _properties;
        private string _selectedProperty;
        private string _bindingText;

        protected BindingSourceAndPropertySelectorViewModelBase(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
        {
            UiServiceProvider = uiServiceProvider;
            ServiceClientFactory = serviceClientFactory;
        }

        protected IUIServiceProvider UiServiceProvider { get; }

        protected IServiceClientFactory ServiceClientFactory { get; }

        public BindingSelectorDialogOptions Options { get; private set; }

        public override DialogContext DialogContext { get; protected set; }

        public virtual bool IsSearchSupported => false;

        public virtual string SearchWatermark => null;

        /// <summary>Whether the properties of an object are those the property definitions of its kind name (else its own public properties).</summary>
        protected virtual bool UsePropertyStore => false;

        /// <summary>The object the binding reads; choosing one lists its properties.</summary>
        public PropertyObject SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value))
                {
                    Properties = GetProperties(value);
                    UpdateBindingText();
                }
            }
        }

        public IList<string> Properties
        {
            get => _properties;
            private set => SetProperty(ref _properties, value);
        }

        public string SelectedProperty
        {
            get => _selectedProperty;
            set
            {
                if (SetProperty(ref _selectedProperty, value))
                {
                    UpdateBindingText();
                }
            }
        }

        public string BindingText
        {
            get => _bindingText;
            set => SetProperty(ref _bindingText, value);
        }

        public async Task InitializeAsync(BindingSelectorDialogOptions options)
        {
            Options = options;
            await InitializeAsyncOverride().ConfigureAwait(true);
        }

        public abstract Task InitializeAsyncOverride();

        public abstract void Search(string searchText);

        public Task SetSelectedItemAsync(PropertyObject item)
        {
            SelectedItem = item;
            return Task.CompletedTask;
        }

        /// <summary>The text of the binding to <paramref name="property"/> of <paramref name="source"/>; null when there is none.</summary>
        protected abstract string GetBindingText(PropertyObject source, string property);

        protected override bool CanExecuteOkCommand(object obj) => !string.IsNullOrEmpty(BindingText);

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext = new BindingDialogResult(new BindingValue(Options.BindingType, BindingText)) { DialogResult = true }.WithScreenOf(this);
            return Task.FromResult(true);
        }

        private void UpdateBindingText()
        {
            var bindingText = GetBindingText(SelectedItem, SelectedProperty);
            if (bindingText != null)
            {
                BindingText = bindingText;
            }
        }

        private IList<string> GetProperties(PropertyObject item)
        {
            if (item == null)
            {
                return new List<string>();
            }

            if (UsePropertyStore)
            {
                var definitions = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IPropertyDefinitionStore>().GetPropertyDefinitions(item.Type, item.SubType, Options?.StoreInfo);
                return definitions?.Keys.ToList() ?? new List<string>();
            }

            return item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(PropertyObject))
                .Select(p => p.Name).ToList();
        }

        private string _propertyFilter;

        /// <summary>The text the listed properties of the chosen object contain; null or empty lists them all.</summary>
        public string PropertyFilter
        {
            get => _propertyFilter;
            set
            {
                if (SetProperty(ref _propertyFilter, value))
                {
                    Properties = GetProperties(SelectedItem).Where(p => string.IsNullOrEmpty(value) || p.IndexOf(value, System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                }
            }
        }

        /// <summary>The screen whose objects the dialog shows; null while none (a selector over one screen sets it).</summary>
        public System.Guid? ScreenId { get; protected set; }
    }
}
