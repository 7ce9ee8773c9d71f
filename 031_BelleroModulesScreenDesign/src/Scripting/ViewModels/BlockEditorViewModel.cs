/*
 * Block editor view model whose only addition is telling whether the open script is the global
 * one, by comparing the inherited ScreenUniqueId with ScriptBlockHelper.GlobalScriptId.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockEditorViewModel : BlockEditorViewModelBase
    {
        #region Public Properties

        public override bool IsGlobalScriptView => ScreenUniqueId == Domain.Core.Scripting.ScriptBlockHelper.GlobalScriptId;

        #endregion

        #region Constructors

        public BlockEditorViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider) { }

        #endregion
    }
}
