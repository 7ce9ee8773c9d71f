/*
 * Property editor for the script mode enum. It hands a new value to the script message manager
 * instead of storing it directly, and reverts the editor when the value cannot be converted or the
 * switch is refused.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.TextScripting;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.Project.ViewModels;

public class ScriptModePropertyEditorItem : EnumPropertyEditorItem
{
    public ScriptModePropertyEditorItem(PropertyEditorItemContext editorContext)
        : base(editorContext, true)
    {
    }

    protected override async Task SetValueOverrideAsync(object value)
    {
        if (!PrimitiveValueConverter.TryConvert(value, out ScriptMode newMode))
        {
            RevertValue();
            return;
        }

        // Runs on the UI dispatcher at ContextIdle priority. The double await waits for the inner
        // async lambda to finish, not just for it to be scheduled.
        await await Application.Current.Dispatcher.InvokeAsync(async () =>
        {
            // PreviousValue is captured first because the switch may clear it. It is put back only
            // if it became null.
            var previousValue = PreviousValue;

            if (!await SwitchScriptModeAsync(newMode).ConfigureAwait(true))
            {
                // If user saved the configuration, restore the previous value, otherwise revert it.
                if (PreviousValue is null)
                {
                    PreviousValue = previousValue;
                }

                RevertValue();
            }
        }, DispatcherPriority.ContextIdle);
    }

    private static Task<bool> SwitchScriptModeAsync(ScriptMode value)
    {
        // The switch runs against the current store of the app context, and no cancellation is
        // possible.
        return UIServiceProvider.Instance.Resolve<IScriptMessageManager>()
            .SwitchScriptModeAsync(value, AppContextProvider.CurrentContext.CurrentStoreInfo,
                cancellationToken: CancellationToken.None);
    }
}
