/*
 * Wraps a DialogViewInfo as a DialogWindow's data context and forwards the window's closing query
 * to the content view model.
 */
using Bellero.Core;
using Bellero.Core.ApplicationServices;

namespace Bellero.Main.ApplicationServices
{
  public class DialogViewManagerViewModel : BindableBase
  {
    public DialogViewManagerViewModel(DialogViewInfo dialogViewInfo)
    {
      DialogViewInfo = dialogViewInfo;
    }

    public DialogViewInfo DialogViewInfo { get; }

    internal bool OnClosing()
    {
        return DialogViewInfo.ViewModel.OnClosing();
    }
  }
}
