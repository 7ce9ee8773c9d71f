using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.LanguageManagement
{
    /// <summary>The languages and texts of the open project; the designer shows texts in the default language, else in the first one.</summary>
    public class LanguageService : StoreService, ILanguageService
    {
        private long? _defaultTableId;

        public LanguageService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        public Task<long> GetDefaultTableIdAsync(CancellationToken cancellationToken = default)
        {
            var tables = Select<LanguageTable>(null);
            var id = tables.Any(t => t.Id == _defaultTableId) ? _defaultTableId.Value : tables.FirstOrDefault()?.Id ?? 0;
            return Task.FromResult(id);
        }

        public Task SetDefaultTableAsync(long tableId, CancellationToken cancellationToken = default)
        {
            _defaultTableId = tableId;
            return Task.CompletedTask;
        }

        public async Task<ChangeInfoCollection> AddOrUpdateTextAsync(IList<LanguageText> languageTexts, CancellationToken cancellationToken = default)
        {
            var held = new HashSet<Guid>(Select<LanguageText>(null).Select(t => t.UniqueId));
            var changes = new ChangeInfoCollection();
            var added = await AddRangeAsync(languageTexts.Where(t => !held.Contains(t.UniqueId)).ToList(), new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            var updated = await UpdateRangeAsync(languageTexts.Where(t => held.Contains(t.UniqueId)).ToList(), null, cancellationToken).ConfigureAwait(false);
            foreach (var change in added.Concat(updated))
            {
                changes.Add(change);
            }

            return changes;
        }
    }
}
