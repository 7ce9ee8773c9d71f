using System;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement
{
    /// <summary>
    /// A node of the recipe explorer (family, group or the recipe control): the object it stands for and the node
    /// above it.
    /// </summary>
    internal interface IRecipeExplorerItem
    {
        Guid ObjectId { get; }

        ObjectType ObjectType { get; }

        /// <summary>The object of the parent node; none for a family or the recipe control.</summary>
        Guid? ParentId { get; }

        string Name { get; set; }
    }
}
