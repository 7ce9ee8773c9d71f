using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.LanguageManagement
{
    /// <summary>The languages and texts of the open project; the designer shows texts in the default language, else in the first one.</summary>
    public partial class LanguageService : StoreService, ILanguageService
    {
        private long? _defaultTableId;

        public LanguageService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>
        /// Adds the languages and texts; each keeps its number (the text ID the table shows and bindings name) while no other
        /// object of its kind holds it, else it gets the next free one, so no two texts or languages share an ID.
        /// </summary>
        public override Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default)
        {
            Number(models.OfType<LanguageText>(), Select<LanguageText>(null));
            Number(models.OfType<LanguageTable>(), Select<LanguageTable>(null));
            return base.AddRangeAsync(models, options, cancellationToken);
        }

        private static void Number<TModel>(IEnumerable<TModel> added, IEnumerable<TModel> held) where TModel : PropertyObject
        {
            var ids = new HashSet<long>(held.Select(o => o.Id));
            foreach (var model in added)
            {
                if (model.Id <= 0 || !ids.Add(model.Id))
                {
                    model.Id = ids.DefaultIfEmpty(0).Max() + 1;
                    ids.Add(model.Id);
                }
            }
        }

        /// <summary>
        /// Applies the patches; on a text, a replacement named by a language's id sets the text's translation in that
        /// language (the cell of the table's column), any other sets the property it names.
        /// </summary>
        Task<ChangeInfoCollection> IServiceBase.ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken)
        {
            if (typeof(T) != typeof(LanguageText))
            {
                return ApplyPatchesAsync(patches, cancellationToken);
            }

            return Change(patches, ChangeType.Update, (objects, patch) =>
            {
                var text = objects.OfType<LanguageText>().FirstOrDefault(t => t.UniqueId == patch.ObjectId)
                    ?? throw new InvalidOperationException($"The project holds no text {patch.ObjectId}.");
                foreach (var replacement in patch.Replacements)
                {
                    if (Guid.TryParse(replacement.Key, out var languageId))
                    {
                        text.Texts[languageId] = replacement.Value?.ToString();
                    }
                    else
                    {
                        PropertyPath.SetValue(text, replacement.Key, replacement.Value);
                    }
                }

                return text;
            }, patch => patch.Replacements.Select(r => r.Key));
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
            // A text is named by its text ID: a held one gets the translations given, in those languages only.
            var held = Select<LanguageText>(null);
            var changes = new ChangeInfoCollection();
            var added = await AddRangeAsync(languageTexts.Where(t => held.All(h => h.Id != t.Id)).ToList(), new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            var changed = held.Where(h => languageTexts.Any(t => t.Id == h.Id)).ToList();
            foreach (var text in changed)
            {
                foreach (var translation in languageTexts.Where(t => t.Id == text.Id).SelectMany(t => t.Texts))
                {
                    text.Texts[translation.Key] = translation.Value;
                }
            }

            var updated = await UpdateRangeAsync(changed, null, cancellationToken).ConfigureAwait(false);
            foreach (var change in added.Concat(updated))
            {
                changes.Add(change);
            }

            return changes;
        }
    }
}
