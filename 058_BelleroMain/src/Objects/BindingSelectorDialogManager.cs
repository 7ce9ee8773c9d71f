using System.Collections.Generic;
using System.Windows;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.ViewManagement;
using Domain.Core.BindingSystem;

namespace Bellero.Main.Objects
{
    /// <summary>
    /// Keeps track of the binding selector dialog: one is open at a time. The selector of a binding type is the dialog
    /// registered as "&lt;type&gt;BindingSelectorView" with its view model "&lt;type&gt;BindingSelectorViewModel", whose
    /// dialog context is the <see cref="BindingDialogResult"/>; without one the user can choose nothing.
    /// </summary>
    public class BindingSelectorDialogManager : IBindingSelectorDialogManager
    {
        private readonly IApplicationService _applicationService;

        public BindingSelectorDialogManager(IApplicationService applicationService)
        {
            _applicationService = applicationService;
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

                return _applicationService.DialogService.ShowDialog(key, Application.Current?.MainWindow) as BindingDialogResult;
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
