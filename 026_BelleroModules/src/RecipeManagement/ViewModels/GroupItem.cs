/*
 * Grid row view model wrapping a RecipeGroup. Label and Description are read and written through
 * the base GridViewItem value helpers. Id is read-only and comes straight from the wrapped object.
 */
using Bellero.Core.TabManagement;
using Bellero.Shared;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal sealed class GroupItem : GridViewItem<RecipeGroup>
    {
        #region Construction

        public GroupItem(RecipeGroup group) : base(group)
        {
            
        }

        #endregion

        #region Properties

        public string Label
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public string Description
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public long Id => PropertyObject.Id;

        #endregion
    }
}
