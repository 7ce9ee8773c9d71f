/*
 * Wraps one block editor view model and exposes its screen id, script service, definition store
 * and patch factory as pass-through properties. Callers can then reach all four through one
 * object. Each property reads the view model again on every access, so nothing is cached here.
 */
using System;

using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Domain.Core.Common;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class BlockEditorContext
    {
        #region Properties

        public BlockEditorViewModelBase ViewModel { get; }

        public Guid ScreenId => ViewModel.ScreenUniqueId;

        public IScriptService Service => ViewModel.ScriptService;

        public IScriptDefinitionStore Store => ViewModel.Store;

        public IPatchFactory PatchFactory => ViewModel.PatchFactory;

        #endregion

        #region Constructors

        public BlockEditorContext(BlockEditorViewModelBase viewModel)
        {
            // A null view model is rejected at once, since every other property dereferences it.
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        #endregion
    }
}
