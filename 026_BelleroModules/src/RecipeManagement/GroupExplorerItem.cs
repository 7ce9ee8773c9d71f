/*
 * Explorer tree node for a recipe group. Its ParentId is the Guid of the owning family, which is
 * how the group is linked beneath a family item. Like the family node, its caption is built from
 * id, name and count, and changing Name or Count also raises DisplayName.
 */
using System;
using System.Runtime.CompilerServices;
using Bellero.Core.ExplorerManagement;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement
{
    internal sealed class GroupExplorerItem : ExplorerItemBase, IRecipeExplorerItem
    {
        #region Fields

        private readonly long _id;
        private string _name;
        private int _count;

        #endregion 

        internal GroupExplorerItem(Guid familyId, Guid objectId, long id, string name, long order)
            : base(null, null)
        {
            FamilyId = familyId;
            ObjectId = objectId;
            _id = id;
            // Unlike the family node, the name goes through the property setter rather than the
            // field. A non-null name therefore raises Name and DisplayName changes during
            // construction.
            Name = name;
            Order = order;
        }

        #region Properties

        /// <summary>
        /// FamilyId is fixed at construction, so this object cannot move a group to another family.
        /// </summary>
        public Guid? ParentId => FamilyId;

        public override string DisplayName => FormattableString.Invariant($"{_id} : {Name} ({_count})");

        public override string IconName => "RecipeGroup";

        public ObjectType ObjectType => ObjectType.RecipeGroup;

        public Guid FamilyId { get; }

        public Guid ObjectId { get; }

        public string Name
        {
            get => _name;
            set
            {
                if (SetProperty(ref _name, value))
                    OnPropertyChanged(nameof(DisplayName));
            }
        }

        public int Count
        {
            get => _count;
            set
            {
                if (SetProperty(ref _count, value))
                    OnPropertyChanged(nameof(DisplayName));
            }
        }

        public long Order { get; }

        #endregion
    }
}
