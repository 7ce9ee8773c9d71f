using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Domain.Core.Common
{
    /// <summary>How a service adds objects.</summary>
    public enum AddOperationOption
    {
        None,
        IgnoreTranslationNotUpdate,
        BackupAndKeepIds,
        DoNotPersist,
        NoneRuleSet,

        /// <summary>A name is given an index even when it is free.</summary>
        AlwaysAddIndex
    }

    public class AddOperationOptions
    {
        public AddOperationOptions()
            : this(AddOperationOption.None)
        {
        }

        public AddOperationOptions(AddOperationOption options)
        {
            Option = options;
        }

        public AddOperationOption Option { get; }

        /// <summary>Adds even past the application's count limits (an undo restores what was there before).</summary>
        public bool IgnoreLimits { get; set; }

        /// <summary>Receives the progress of the add; null for none.</summary>
        public ProgressReporter ProgressReporter { get; set; }

        /// <summary>Only the given objects are announced, not the objects below them (which were there already).</summary>
        public bool IgnoreChildren { get; set; }
    }

    /// <summary>How a service updates objects; null for the defaults.</summary>
    public class UpdateOperationOptions
    {
    }

    /// <summary>What a service reads with the objects.</summary>
    public class GetOptions
    {
        public bool IncludeChildren { get; set; }

        public bool IncludeAdditionalData { get; set; }

        /// <summary>Everything needed to add the objects again as they were (undo of a delete).</summary>
        public static GetOptions Backup() => new GetOptions { IncludeChildren = true, IncludeAdditionalData = true };
    }

    /// <summary>How a service counts objects.</summary>
    public class GetCountOptions
    {
        /// <summary>Counts in the store without loading the objects.</summary>
        public bool CountInStore { get; set; }

        public static GetCountOptions Optimized() => new GetCountOptions { CountInStore = true };
    }

    /// <summary>
    /// What every domain service of a store does with its objects: the editors' undo and redo go through it.
    /// </summary>
    public interface IServiceBase
    {
        Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default) where T : class;

        Task<ChangeInfoCollection> UpdateRangeAsync<T>(IList<T> models, UpdateOperationOptions options, CancellationToken cancellationToken = default) where T : class;

        Task<ChangeInfoCollection> DeleteRangeAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default);

        Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default) where T : class;

        /// <summary>The objects of type <typeparamref name="T"/> that match <paramref name="filter"/> (all for null).</summary>
        IAsyncEnumerable<T> GetByFilterAsync<T>(Expression<Func<T, bool>> filter = null, GetOptions options = null, CancellationToken cancellationToken = default) where T : class;

        /// <summary>What <paramref name="selector"/> takes from the objects that match <paramref name="filter"/>.</summary>
        IAsyncEnumerable<TResult> GetByFilterAsync<T, TResult>(Expression<Func<T, bool>> filter = null, Expression<Func<T, TResult>> selector = null, CancellationToken cancellationToken = default) where T : class;

        /// <summary>The ids and names of the objects of type <typeparamref name="T"/> that match <paramref name="filter"/>.</summary>
        IAsyncEnumerable<NameIdPair> GetNamesAndIdsAsync<T>(Expression<Func<T, bool>> filter = null, CancellationToken cancellationToken = default) where T : class;

        /// <summary>How many objects of type <typeparamref name="T"/> the store holds.</summary>
        Task<int> GetAllCountAsync<T>(CancellationToken cancellationToken = default) where T : class;

        Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, CancellationToken cancellationToken) where T : class;

        /// <summary>How many objects of type <typeparamref name="T"/> match <paramref name="filter"/>.</summary>
        Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, GetCountOptions options = null, CancellationToken cancellationToken = default) where T : class;

        IAsyncEnumerable<T> GetByIdsAsync<T>(IEnumerable<Guid> ids, GetOptions options = null, CancellationToken cancellationToken = default) where T : class;
    }
}
