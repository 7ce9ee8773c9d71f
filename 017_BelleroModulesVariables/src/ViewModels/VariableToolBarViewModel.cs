/*
 * Exposes an always-enabled add-folder command that, when executed, raises a static event, so
 * every subscriber hears it whichever toolbar instance fired it. When nothing has subscribed,
 * executing it does nothing.
 */
using System;
using Bellero.Core;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.Variables.ViewModels
{
  internal class VariableToolBarViewModel : BindableBase
  {
    #region constructor 
    public VariableToolBarViewModel()
    {
      AddFolderCommand = new DelegateCommand(AddFolder, CanAddFolder);
    }
    #endregion

    #region Public Properties
    public DelegateCommand AddFolderCommand
    {
      get;
      set;
    }

    #endregion

    #region EventHandlers
    /// <summary>
    /// Static, so subscribers stay referenced by the type until they unsubscribe.
    /// </summary>
    public static event Action? OnAddFolder;
    #endregion

    private static bool CanAddFolder(object args)
    {
      return true;
    }

    private static void AddFolder(object args)
    {
      OnAddFolder?.Invoke();
    }
  }
}
