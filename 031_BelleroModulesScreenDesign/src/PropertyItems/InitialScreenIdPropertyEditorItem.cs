/*
 * Supplies the initial screen editor with the ids it can offer. At construction it finds the
 * navigation object of the first edited object and keeps the ids of that folder's children,
 * skipping circular navigation folder children.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.ScreenDesign.ViewModels;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.PropertyItems
{
    /// <summary>
    ///     Represents a property editor for 'Initial Screen Id' property.
    /// </summary>
    public class InitialScreenIdPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public InitialScreenIdPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
            // Computed once here, so the list does not follow later changes to the folder's
            // children.
            ScreensIds = GetScreenIds();
        }

        public IList<int> ScreensIds { get; }

        private IList<int> GetScreenIds()
        {
            // Only the first edited object is read, so PropertyObjects must hold at least one
            // entry.
            var guid = Context.PropertyObjects[0].UniqueId;
            var screenFolder = ScreenDesignContext.Instance.ScreenDesignService.GetNavigationObject(guid) as ScreenFolderInfo;

            if (screenFolder == null)
            {
                // Any navigation object that is not a ScreenFolderInfo yields null rather than an
                // empty list.
                return null;
            }

            return screenFolder.Children.Where(x => x.ObjectType != ObjectType.ScreenCircularNavigationFolderInfo).Select(x => x.Id).ToList();
        }
    }
}
