/*
 * Supplies the base command-target provider with a screen canvas, taken either from a command
 * source's screen view model or from the shared screen design context's active canvas.
 */
using System.Windows;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class CommandTargetProvider : DefaultCommandTargetProvider
    {
        protected override ScreenCanvas GetFromKnownSourceOverride(object source)
        {
            // A source that is not a framework element, or whose data context is not a screen view
            // model, yields null.
            return (source as FrameworkElement)?.DataContext is ScreenViewModel viewModel
                ? viewModel.ScreenCanvas
                : null;
        }

        protected override ScreenCanvas GetActiveScreenCanvas()
        {
            return ScreenDesignContext.Instance.GetActiveScreenCanvas();
        }
    }
}
