using System.Collections.Generic;
using System.Windows;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.BindingSystem;

namespace Bellero.Main.Objects
{
    /// <summary>
    /// Keeps track of the binding selector dialog: one is open at a time. The selector of a binding type is the dialog
    /// registered as "&lt;type&gt;BindingSelectorView" with its view model "&lt;type&gt;BindingSelectorViewModel", whose
    /// dialog context is the <see cref="BindingDialogResult"/>; without one the user can choose nothing. A selector over an object
    /// and its properties, or over objects as a whole, gets the options before it is shown.
    /// </summary>
    public class BindingSelectorDialogManager : IBindingSelectorDialogManager
    {
        private readonly IApplicationService _applicationService;
        private readonly IUIServiceProvider _uiServiceProvider;

        public BindingSelectorDialogManager(IApplicationService applicationService, IUIServiceProvider uiServiceProvider)
        {
            _applicationService = applicationService;
            _uiServiceProvider = uiServiceProvider;
        }

        public bool IsDialogOpen { get; private set; }

        public BindingDialogResult ShowDialog(BindingSelectorDialogOptions options)
        {
            IsDialogOpen = true;
            try
            {
                if (!_selectorKeys.TryGetValue(options.BindingType, out var key))
                {
                    key = new ViewCompositionKey(options.BindingType + "BindingSelectorView", options.BindingType + "BindingSelectorViewModel");
                }

                // The selector is handed the options before it is shown: they name what it lists and what it answers.
                var viewInfo = ScreenControllerBase.CreateViewInfo(key, _uiServiceProvider);
                if (viewInfo.ViewModel is BindingSourceAndPropertySelectorViewModelBase selector)
                {
                    _ = selector.InitializeAsync(options);
                }
                else if (viewInfo.ViewModel is BindingSourceSelectorViewModelBase sourceSelector)
                {
                    _ = sourceSelector.InitializeAsync(options);
                }

                var dialogViewInfo = new DialogViewInfo((FrameworkElement)viewInfo.View, (DialogViewModelBase)viewInfo.ViewModel, null);
                return _applicationService.DialogService.ShowDialog(dialogViewInfo, Application.Current?.MainWindow) as BindingDialogResult;
            }
            finally
            {
                IsDialogOpen = false;
            }
        }

        private readonly Dictionary<BindingType, ViewCompositionKey> _selectorKeys = new Dictionary<BindingType, ViewCompositionKey>();

        public void RegisterBindingSelector(BindingType bindingType, ViewCompositionKey selectorKey)
        {
            _selectorKeys[bindingType] = selectorKey;
        }
    }
}
