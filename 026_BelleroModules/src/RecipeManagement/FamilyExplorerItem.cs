/*
 * Explorer tree node for a recipe family, shown with a folder icon and no parent id. Its caption
 * is built from the numeric family id, the name and a count. Setting Name or Count to a new value
 * also raises a change for DisplayName, so a bound tree redraws the caption.
 */
using System;
using System.Runtime.CompilerServices;
using Bellero.Core.ExplorerManagement;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement
{
    internal sealed class FamilyExplorerItem : ExplorerItemBase, IRecipeExplorerItem
    {
        #region Fields

        private int _count;
        private string _name;
        private readonly long _familyId;

        #endregion 

        /// <summary>
        /// Root and parent are passed to the base as null. Order is kept as given and is read-only
        /// afterwards.
        /// </summary>
        internal FamilyExplorerItem(Guid objectId, long id, string name, long order)
            : base(null, null)
        {
            ObjectId = objectId;
            _familyId = id;
            Order = order;
            _name = name;
        }

        #region Properties

        public Guid? ParentId => new Guid?();

        /// <summary>
        /// Example: id 12, name Bread and count 3 give "12 : Bread (3)". Invariant formatting keeps
        /// the digits culture-neutral.
        /// </summary>
        public override string DisplayName => FormattableString.Invariant($"{_familyId} : {Name} ({_count})");

        public long Order { get; }

        public override string IconName => "Folder";

        public ObjectType ObjectType => ObjectType.RecipeFamily;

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

        #endregion
    }
}
