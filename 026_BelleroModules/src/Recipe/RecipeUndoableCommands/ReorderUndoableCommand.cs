/*
 * Provides an undoable command that moves an ingredient up or down within a group through the
 * recipe service. The constructor stores the family, the group, the two order positions and the
 * direction. It then builds a Description from the ingredient name and a localized moved-up or
 * moved-down text. ConcreteRedo performs the move in the recorded direction using (currentOrder,
 * nextOrder). ConcreteUndo performs the opposite move with the two positions swapped. Ids is
 * stored and exposed but not read by this class.
 */
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Constants;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    public class ReorderUndoableCommand : UndoableCommand
    {
        #region Local Variables
        private IRecipeService _service;
        private int currentOrder;
        private int familyID;
        private int groupID;
        private string ingredientName;
        private bool isMoveUp;
        private int nextOrder;

        #endregion Local Variables
        #region Constructor

        public ReorderUndoableCommand(int familyID, int groupID, int currentOrder,
                                      int nextOrder, string ingredientName, IRecipeService service, bool isMoveUp, IDictionary<int, RecipeRemoveIds> ids)
        {
            Ids = ids;
            this.currentOrder = currentOrder;
            this.familyID = familyID;
            this.groupID = groupID;
            this.nextOrder = nextOrder;
            this._service = service;
            this.isMoveUp = isMoveUp;
            this.ingredientName = ingredientName;

            SetDescription();
        }

        #endregion Constructor

        #region Properties

        public IDictionary<int, RecipeRemoveIds> Ids { get; private set; }

        #endregion Properties

        #region Methods

        private void SetDescription()
        {
            // For an ingredient named Flour moved up, Description is "Flour " followed by the
            // localized moved-up text.
            if (isMoveUp)
                Description = ingredientName + " "
                    + LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_INGREDIENT_MOVED_UP");
            else
                Description = ingredientName + " " + LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_INGREDIENT_MOVED_DOWN");
        }

        protected override void ConcreteRedo()
        {
            if (isMoveUp)
                _service.MoveUpIngredientOrder(familyID, groupID, currentOrder, nextOrder);
            else
                _service.MoveDownIngredientOrder(familyID, groupID, currentOrder, nextOrder);
        }

        /// <summary>
        /// Example: a redo of MoveUpIngredientOrder(f, g, 3, 2) is undone by
        /// MoveDownIngredientOrder(f, g, 2, 3), reversing both the direction and the order
        /// arguments.
        /// </summary>
        protected override void ConcreteUndo()
        {
            if (!isMoveUp)
                _service.MoveUpIngredientOrder(familyID, groupID, nextOrder, currentOrder);
            else
                _service.MoveDownIngredientOrder(familyID, groupID, nextOrder, currentOrder);
        }

        #endregion Methods
    }
}
