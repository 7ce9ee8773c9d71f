/*
 * Enables or disables four explorer toolbar commands (new panel, new folder, move up, move down)
 * from the latest selection the screen design mediator reports, and sends the user's actions back
 * through that mediator. The constructor resolves the screen design service, registers with the
 * mediator and then builds the commands. Selection state lives in two fields that only
 * ScreenDesignMessageFromMediator writes and that every Can* predicate reads. Each incoming
 * message refreshes all four commands' CanExecute state, and executed commands send either a
 * string keyword or a confirmed dialog result to the mediator.
 */
using System;
using System.Linq;

using Prism.Commands;

using BelleRo.ScreenDesigner.Core;

using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TextScripting;

using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;

using Bellero.Shared;

using Domain.Core;
using System.Collections.ObjectModel;
using Domain.Core.ScreenDesign;

using BindableBase = Prism.Mvvm.BindableBase;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
  public class ScreenDesignExplorerToolBarViewModel : BindableBase, IScreenDesignMediatorComponent
  {
    #region Locals
    private readonly IDialogService _dialogService;
    private readonly IScreenDesignService _screenDesignService;
    /// <summary>
    /// Keeps its previous value when a message carries no explorer item; only the count is zeroed
    /// then, which is enough to disable every command because each predicate checks the count
    /// first.
    /// </summary>
    private IScreenDesignExplorerItem _selectedItem;
    private int _selectedItemsCount;
    #endregion


    #region Class Lifecycle
    public ScreenDesignExplorerToolBarViewModel(IServiceClientFactory serviceClientFactory,
      IDialogService dialogService)
    {
      if (serviceClientFactory is null)
        throw Exceptions.ArgumentNull(nameof(serviceClientFactory));

      _screenDesignService = serviceClientFactory.GetInstance<IScreenDesignService>();

      if (_screenDesignService is null)
        throw Exceptions.InvalidOperation("IScreenDesignService is not initialized.");

      _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));

      // Registration is how selection changes reach ScreenDesignMessageFromMediator.
      ScreenDesignConcreteMediator.RegisterAsMediatorComponent(this);

      InitializeCommand();
    }
    #endregion
    #region Commands
    public DelegateCommand MoveDownCommand { get; set; }
    public DelegateCommand MoveUpCommand { get; set; }

    public DelegateCommand NewFolderCommand { get; set; }
    public DelegateCommand NewPanelCommand { get; set; }
    #endregion
    #region Command Supports
    /// <summary>
    /// Each CanExecute delegate reads its property lazily, so the commands reflect the current
    /// fields whenever RaiseCanExecuteChanged is called.
    /// </summary>
    private void InitializeCommand()
    {
      NewPanelCommand = new DelegateCommand(NewPanel,
        () => CanAddNewPanel);

      NewFolderCommand = new DelegateCommand(NewFolder,
        () => CanAddNewFolder);

      MoveUpCommand = new DelegateCommand(MoveUp,
        () => CanMoveUp);

      MoveDownCommand = new DelegateCommand(MoveDown,
        () => CanMoveDown);
    }
    #endregion


    #region Move Supports
    public bool CanMoveDown => CanMove(true);

    public bool CanMoveUp => CanMove(false);

    /// <summary>
    ///  Return the movability
    /// </summary>
    /// <param name="moveDown"></param>
    /// <returns>
    ///   true if item can be moved, otherwise false.
    /// </returns>
    private bool CanMove(bool moveDown)
    {
      // Moving needs exactly one selected item, unlike folder or panel creation, which accept any
      // positive count.
      if (_selectedItemsCount != 1)
        return false;

      if (_selectedItem == null)
        return false;

      switch (_selectedItem.ScreenDesignExplorerItemType)
      {
        case ScreenDesignExplorerItemType.ContentFolder:
        case ScreenDesignExplorerItemType.Content:
        case ScreenDesignExplorerItemType.Folder:
        case ScreenDesignExplorerItemType.Screen:
          {
            if (_selectedItem is not ExplorerItemBase eib)
              return false;

            // Content and ContentFolder items belong under the root's second child and all other
            // movable types under its first, so the index check below is done against the list the
            // item belongs in.
            var destination = _selectedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content ||
                          _selectedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.ContentFolder ?
                            eib.Root.Children[1] :
                            eib.Root.Children[0];

            // An item nested deeper, for example inside a subfolder, is treated as movable without
            // checking its position.
            if (eib.Parent != destination)
              return true;

            // may return -1:
            int index = destination.Children.IndexOf(eib);

            if (index == -1)
              return false;

            // With three siblings, index 2 gives down false and up true, and index 0 gives down
            // true and up false.
            return moveDown ?
              index < destination.Children.Count - 1 : // you may move down
              index > 0; // you may move up
          }

        default:
          return false;
      }
    }
    #endregion
    #region Insert Supports
    public bool CanAddNewFolder => CanAddFolder(_selectedItemsCount, _selectedItem);

    public bool CanAddNewPanel => CanAddPanel(_selectedItemsCount, _selectedItem);

    /// <summary>
    /// Allows a folder on the two root folders themselves and on items whose direct parent is one
    /// of them; a Screen inside a Folder returns false because its parent is not a
    /// ScreensFolderExplorerItem.
    /// </summary>
    internal static bool CanAddFolder(int selectedItemsCount, IScreenDesignExplorerItem screenDesignExplorerItem)
    {
      if (selectedItemsCount <= 0)
        return false;

      if (screenDesignExplorerItem == null)
        return false;

      switch (screenDesignExplorerItem.ScreenDesignExplorerItemType)
      {
        case ScreenDesignExplorerItemType.ScreensFolder: return true;

        case ScreenDesignExplorerItemType.Screen:
          return screenDesignExplorerItem is ExplorerItemBase navigationTreeScreenDesignExplorerItemBase && navigationTreeScreenDesignExplorerItemBase.Parent is ScreensFolderExplorerItem;

        case ScreenDesignExplorerItemType.Folder:
          return screenDesignExplorerItem is ExplorerItemBase navigationTreeExplorerItemBase && navigationTreeExplorerItemBase.Parent is ScreensFolderExplorerItem;

        case ScreenDesignExplorerItemType.ContentsFolder: return true;

        case ScreenDesignExplorerItemType.Content:
          return screenDesignExplorerItem is ExplorerItemBase contentsTreeExplorerItemBase && contentsTreeExplorerItemBase.Parent is ContentsFolderExplorerItem;

        default: return false;
      }
    }

    /// <summary>
    /// Override restrictions on Panel creation
    /// </summary>
    internal static bool CanAddPanel(int selectedItemsCount, IScreenDesignExplorerItem screenDesignExplorerItem)
    {
      if (selectedItemsCount <= 0)
        return false;

      if (screenDesignExplorerItem == null)
        return false;

      // Relies on enum declaration order: every item type whose value is lower than Panel allows a
      // new panel, while Panel and any later type do not.
      return (int)screenDesignExplorerItem.ScreenDesignExplorerItemType < (int)ScreenDesignExplorerItemType.Panel;
    }
    #endregion


    private void NewPanel()
    {
      var dialogInfo = _selectedItem.GetPanelDialogViewInfo(true, _screenDesignService);
      // The dialog is shown against the main window, and only a result whose DialogResult is true
      // is forwarded; false or null means cancelled.
      var result = _dialogService.ShowDialog(dialogInfo, System.Windows.Application.Current.MainWindow);

      if (result.DialogResult == true)
      {
        ScreenDesignConcreteMediator.Send(this, result);
      }
    }

    private void NewFolder()
    {
      // Items in the contents tree skip the dialog and let the mediator handle creation from a
      // string keyword.
      if (_selectedItem.NavigationRootFolderType == NavigationRootFolderType.ContentsFolder)
      {
        ScreenDesignConcreteMediator.Send(this, "NewContentFolder");
        return;
      }

      var dialogInfo = _selectedItem.GetFolderDialogViewInfo();
      var result = _dialogService.ShowDialog(dialogInfo, System.Windows.Application.Current.MainWindow);

      if (result.DialogResult == true)
      {
        ScreenDesignConcreteMediator.Send(this, result);
      }
    }

    private void MoveUp()
    {
      // Ignored while a text script runs; CanMoveUp does not check this, so the button stays
      // enabled.
      if (TextScriptProcessingStatus.IsProcessingScript)
        return;

      ScreenDesignConcreteMediator.Send(this, "MoveUp");
    }

    private void MoveDown()
    {
      // Same script guard as MoveUp.
      if (TextScriptProcessingStatus.IsProcessingScript)
        return;

      ScreenDesignConcreteMediator.Send(this, "MoveDown");
    }



    public void ScreenDesignMessageFromMediator(object message)
    {
      // A single item sent directly counts as one selection.
      _selectedItemsCount = 1;
      if (message is ObservableCollection<ExplorerItemBase> selectedTreeItems)
      {
        _selectedItemsCount = selectedTreeItems.Count;
        // The last selected tree item becomes the reference item; an empty collection yields null,
        // which fails the check below and zeroes the count.
        message = selectedTreeItems.LastOrDefault();
      }

      // Any other message, such as the string keywords the commands send, disables all commands by
      // zeroing the count.
      if (message is IScreenDesignExplorerItem screenDesignExplorerItem)
        _selectedItem = screenDesignExplorerItem;
      else
        _selectedItemsCount = 0;

      RaiseCanExecuteChanged();
    }

    private void RaiseCanExecuteChanged()
    {
      NewPanelCommand.RaiseCanExecuteChanged();
      NewFolderCommand.RaiseCanExecuteChanged();
      MoveUpCommand.RaiseCanExecuteChanged();
      MoveDownCommand.RaiseCanExecuteChanged();
    }
  }
}
