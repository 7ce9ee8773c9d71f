/*
 * Backs a toolbar with add-family and add-group commands that talks to other components only
 * through the static recipe mediator. It registers itself when constructed, turns each command
 * invocation into a plain string message sent to every other component, and enables add-group from
 * the type of the last explorer item it was told about.
 */
#region Directives


using Bellero.Modules.RecipeManagement.Helpers;
using Prism.Commands;
using Prism.Mvvm;

#endregion

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal sealed class ToolBarViewModel : BindableBase, IRecipeMediatorComponent
    {
        #region Fields

        private bool _canAddGroup;

        #endregion

        #region Constructors

        public ToolBarViewModel()
        {
            RecipeConcreteMediator.RegisterAsMediatorComponent(this);

            AddFamilyCommand = new DelegateCommand(AddFamily);
            // Add-group starts disabled because the flag defaults to false, and stays so until an
            // explorer item arrives.
            AddGroupCommand = new DelegateCommand(AddGroup, () => _canAddGroup);
        }

        #endregion

        #region Public Members

        public DelegateCommand AddFamilyCommand { get; }
        public DelegateCommand AddGroupCommand { get; }

        public void RecipeMessageFromMediator(object message)
        {
            if (message is not IRecipeExplorerItem recipeExplorerItem)
                return;

            // Any explorer item other than a recipe control enables add-group, while messages that
            // are not explorer items leave the flag unchanged; raising CanExecuteChanged makes
            // bound controls query the flag again.
            _canAddGroup = recipeExplorerItem.ObjectType is not Domain.Core.Common.ObjectType.RecipeControl;
            AddGroupCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Send skips the sender, so this view model never receives its own AddFamily or AddGroup
        /// strings.
        /// </summary>
        private void AddFamily() =>
            RecipeConcreteMediator.Send(this, "AddFamily");

        private void AddGroup() =>
            RecipeConcreteMediator.Send(this, "AddGroup");

        #endregion
    }
}
