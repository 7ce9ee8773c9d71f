/*
 * Carries, as a plain mutable property bag with no logic, a parent object's info, the composition
 * keys of an editor and its child editor, and a flag asking for the editor to refresh.
 */
#region Directives

using Bellero.Core.ViewManagement;
using Domain.Core.Common;

#endregion

namespace Bellero.Modules.RecipeManagement.Helpers
{
    internal class RecipeChildViewInfo
    {
        #region Public Members

        public ObjectInfo               ParentObjectInfo          { get; set; }
        public ViewCompositionKey EditorViewModelKeys       { get; set; }
        public ViewCompositionKey ChildEditorViewModelKeys  { get; set; }
        public bool                     RefreshEditor             { get; set; }

        #endregion
    }
}
