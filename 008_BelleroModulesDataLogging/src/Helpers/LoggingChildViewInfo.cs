/*
 * Carries two view composition keys and a flag saying whether a view has child views.
 */
using Bellero.Core.ViewManagement;

namespace Bellero.Modules.DataLogging.Helpers;
internal class LoggingChildViewInfo
{
    public bool HasChildren { get; set; }

    public ViewCompositionKey EditorViewModelKeys { get; set; }

    public ViewCompositionKey ChildEditorViewModelKeys { get; set; }
}
