/*
 * Helpers for the variable duplicate dialog. They build its window options, list the keys of its
 * pages and create the shared VariableDuplicateContext. CreateContextAsync reads the project's
 * variable limit and the current number of non-array variables, then stores their difference as
 * the number of variables that may still be added. The context is initialized with a service
 * client factory before it is returned, so callers get a ready context.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Core.ViewManagement;
using Bellero.Core.Duplicate;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.Variables.ViewModels;

internal static class DuplicateHelper
{
    /// <summary>
    /// Starting value of NumberOfDuplicates in each new context.
    /// </summary>
    private const int DefaultDuplicateCount = 5;

    private const int Width = 850;

    private const int Height = 510;

    public const int VariableDuplicateMaxLimit = 10000;

    internal static DuplicateDialogOptions GetDialogOption()
    {
        // The dialog has a fixed 850 x 510 size, is centred on its owner and shows no OK or Cancel
        // button.
        return new DuplicateDialogOptions
        {
            DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE"),
            IsDraggable = true,
            ShowOkButton = false,
            ShowCancelButton = false,
            StartupLocation = WindowStartupLocation.CenterOwner,
            Width = Width,
            Height = Height,
            SizeToContent = SizeToContent.Manual,
        };
    }

    public static string GetLocalizedText(string key)
    {
        return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", key);
    }

    /// <summary>
    /// Returns the dialog's page keys in a fixed order: start, variable binding, device address,
    /// errors, summary.
    /// </summary>
    internal static IList<ViewCompositionKey> GetDuplicatePageViews()
    {
        return new List<ViewCompositionKey>
        {
            VariableScreenController.DuplicateStartViewCompositionKey,
            VariableScreenController.DuplicateVariableBindingCompositionKey,
            VariableScreenController.DuplicateDeviceAddressCompositionKey,
            VariableScreenController.DuplicateErrorViewCompositionKey,
            VariableScreenController.DuplicateSummaryCompositionKey,
        };
    }

    internal static async Task<VariableDuplicateContext> CreateContextAsync(IVariableService service, PageRequest pageRequest, RangeCollection range, StoreInfo store, CancellationToken cancellationToken = default)
    {
        IUIServiceProvider uiServiceProvider = UIServiceProvider.Instance;
        int maxVariableCount = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IApplicationLimits>().GetVariableMaxLimit();
        // Array variables are left out of the count, and the awaits resume on the captured
        // context.
        int currentVariablesCount = await service.GetCountAsync<Variable>(v => !v.IsArray, GetCountOptions.Optimized(), cancellationToken).ConfigureAwait(true);
        // Remaining room is max minus current; for example, a limit of 1000 with 990 existing
        // variables leaves 10, and the start page rejects any duplication that would create more.
        DuplicateLimits limits = new DuplicateLimits
        {
            Variables = maxVariableCount - currentVariablesCount,
        };

        VariableDuplicateContext context = new VariableDuplicateContext(service, store)
        {
            Limits = limits,
            NumberOfDuplicates = DefaultDuplicateCount,
            PageRequest = pageRequest,
            Range = range,
        };
        // The context must be initialized before the dialog uses it, so this runs before
        // returning.
        await context.InitializeAsync(uiServiceProvider.Resolve<IServiceClientFactory>()).ConfigureAwait(true);
        return context;
    }
}
