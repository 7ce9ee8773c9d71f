/*
 * Describes a set of recipe-domain objects for backup by their ids and one object type, and loads
 * them on request from the recipe service. The current object type picks which of four typed
 * service queries runs, all with backup get options, so each call fetches objects of a single
 * kind.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

using Bellero.Core.CutCopyPaste;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;

#endregion

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;
    internal class RecipeBackupData : PropertyObjectBackupData
    {
        #region Fields

        private readonly IRecipeService _service;

        #endregion Fields

        #region Constructors

        public RecipeBackupData(IRecipeService service, IList<Guid> ids, ObjectType objectType)
        {
            _service   = service;
            Ids        = ids;
            ObjectType = objectType;
        }

        #endregion Constructors

        #region Overridden Members

        /// <summary>
        /// Sealed so the constructor's assignment cannot reach a further-derived override.
        /// </summary>
        public sealed override ObjectType ObjectType { get; set; }
        /// <summary>
        /// Nothing here assigns Metadata, so it stays null until a caller sets it.
        /// </summary>
        public override Dictionary<string, string> Metadata { get; set; }

        #endregion Overridden Members

        #region Public Members

        /// <summary>
        /// The switch runs at call time, so an unsupported object type throws here, before any
        /// enumeration; for the four supported types the service's sequence is returned as is.
        /// </summary>
        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default) =>
            ObjectType switch
            {
                ObjectType.RecipeFamily => _service.GetByIdsAsync<RecipeFamily>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.RecipeGroup  => _service.GetByIdsAsync<RecipeGroup>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.Ingredient   => _service.GetByIdsAsync<Ingredient>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.Recipe       => _service.GetByIdsAsync<Recipe>(Ids, GetOptions.Backup(), cancellationToken),
                _                       => throw Exceptions.InvalidOperation("Invalid Object Type")
            };

        #endregion Public Members
    }
}
