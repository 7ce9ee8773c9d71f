/*
 * Declares the contract for recipe tab view models, along with a factory that creates one for a
 * given RecipeUniverseItems value.
 */
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.SharedInterfaces.Defines;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Windows.Controls;

namespace Bellero.Modules.Recipe.Interfaces
{
    public interface IRecipeViewModelFactory
    {
        IRecipeTabViewModel Create(RecipeUniverseItems itemType);
    }
    
    /// <summary>
    /// Each implementation must also implement ICopyPaste, IDisposable, IUndoable and IDelete.
    /// </summary>
    public interface IRecipeTabViewModel : ICopyPaste, IDisposable, IUndoable, IDelete
    {
        RecipeTypes CurrentRecipeType { get; set; }

        IRecipeTabViewModel CurrentViewModel { get; set; }

        bool IsSelected { get; set; }

        RecipeUniverseItems ItemType { get; set; }

        IRecipeUniverseItem SelectedUniverseItem { get; set; }

        void SelectObject();

        /// <summary>
        /// Callers that omit the argument pass false.
        /// </summary>
        void CleanUp(bool isClose = false);

        /// <summary>
        /// Both optional flags default to false when callers leave them out.
        /// </summary>
        void ReloadGrid(bool fromEditor = false);
        void UpdateVariableNameInEditor();
    }
}
