using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.LanguageManagement
{
    /// <summary>A language of the project's language table: one column of texts.</summary>
    public class LanguageTable : PropertyObject
    {
        public LanguageTable()
        {
            Type = ObjectType.LanguageTable;
        }

        /// <summary>The font the panel shows the language's texts in.</summary>
        public int FontType { get; set; }

        /// <summary>The place of the language among the table's columns.</summary>
        public long Order { get; set; }
    }

    /// <summary>A text of the language table (one row): its translation in each language, by the language's id.</summary>
    public class LanguageText : PropertyObject
    {
        public LanguageText()
        {
            Type = ObjectType.LanguageText;
        }

        public IDictionary<Guid, string> Texts { get; set; } = new Dictionary<Guid, string>();

        /// <summary>The place of the text among the table's rows.</summary>
        public long Order { get; set; }

        /// <summary>A text with its translations, by the language's id.</summary>
        public LanguageText(IDictionary<Guid, string> texts)
            : this()
        {
            Texts = texts;
        }
    }

    /// <summary>The domain service of the languages and texts of a store.</summary>
    public interface ILanguageService : IServiceBase
    {
        /// <summary>The id of the language the designer shows texts in.</summary>
        Task<long> GetDefaultTableIdAsync(CancellationToken cancellationToken = default);

        Task SetDefaultTableAsync(long tableId, CancellationToken cancellationToken = default);

        /// <summary>Adds the texts whose id the table does not hold yet and changes the others.</summary>
        Task<ChangeInfoCollection> AddOrUpdateTextAsync(IList<LanguageText> languageTexts, CancellationToken cancellationToken = default);

        /// <summary>Writes the languages and texts to the export's file.</summary>
        Task<ImportExport.ExportResult> Export(ImportExport.ExportParams exportParams, ProgressReporter progressReporter, CancellationToken cancellationToken = default);

        /// <summary>Reads languages and texts from the import's file into the store.</summary>
        Task<ImportExport.ImportResult> Import(ImportExport.ImportParams importParams, CancellationToken cancellationToken = default);
    }

    public static class LanguageServiceExtensions
    {
        /// <summary>The object of type <typeparamref name="T"/> with <paramref name="id"/>; null when the store holds none.</summary>
        public static Task<T> GetByIdAsync<T>(this ILanguageService service, Guid id, GetOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            System.Linq.AsyncEnumerable.FirstOrDefaultAsync(service.GetByIdsAsync<T>(new[] { id }, options, cancellationToken), cancellationToken).AsTask();

        /// <summary>The text with the text ID <paramref name="textId"/>; null when the table holds none.</summary>
        public static Task<LanguageText> GetByIdAsync(this ILanguageService service, long textId, CancellationToken cancellationToken = default) =>
            System.Linq.AsyncEnumerable.FirstOrDefaultAsync(service.GetByFilterAsync<LanguageText>(t => t.Id == textId, null, cancellationToken), cancellationToken).AsTask();

        /// <summary>Adds the text, or changes the translations it gives of the held text with its text ID.</summary>
        public static Task<ChangeInfoCollection> AddOrUpdateTextAsync(this ILanguageService service, LanguageText languageText, CancellationToken cancellationToken = default) =>
            service.AddOrUpdateTextAsync(new[] { languageText }, cancellationToken);
    }
}
