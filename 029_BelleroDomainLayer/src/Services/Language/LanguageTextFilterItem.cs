namespace Bellero.DomainLayer.Services.Language
{
    using Bellero.DomainLayer.Interface.Models.Language;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// 語言檔 Filter
    /// </summary>
    internal class LanguageTextFilterItem : IFilterItem
    {
        #region Fields

        /// <summary>
        /// 暫存
        /// </summary>
        private List<ITextDefine> cache;

        /// <summary>
        /// 語言服務
        /// </summary>
        private LanguageService languageService;

        /// <summary>
        /// 語言檔
        /// </summary>
        private IEnumerable<ILanguageText> languageTexts;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextFilterItem"/> class.
        /// </summary>
        /// <param name="languageService">語言檔服務</param>
        public LanguageTextFilterItem(LanguageService languageService)
        {
            this.languageService = languageService;
            // Language texts are read once, here, and reused by every later GetItem call.
            this.languageTexts = this.languageService.GetLanguageTexts();
            this.cache = new List<ITextDefine>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets 下個 filter 項目
        /// </summary>
        public IEnumerable<IFilterItem> NextItems { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// 取得暫存
        /// </summary>
        /// <returns>物件</returns>
        public object GetCache()
        {
            return this.cache;
        }

        /// <summary>
        /// 取得 filter 項目
        /// </summary>
        /// <param name="searchTerm">搜尋 term</param>
        /// <returns>filter 項目</returns>
        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // Matches by text prefix, ignoring case. An entry with id 5 and text "Hello" is
            // offered as "5:Hello" for the search term "he".
            return this.cache.Where(x => x.Text.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(x => string.Format(CultureInfo.InvariantCulture, "{0}:{1}", x.TextId, x.Text));
        }

        /// <summary>
        /// 取得 Filter
        /// </summary>
        /// <param name="token">要使用 token 再進行一次過濾</param>
        /// <param name="filter">前個 filter</param>
        /// <returns>filter 內容</returns>
        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // The previous step's cache must be a sequence of language regions; any other cache
            // type, or an empty one, ends this step with no items.
            var filteredTable = filter.GetCache() as IEnumerable<ILanguageRegion>;

            var region = filteredTable?.FirstOrDefault();
            if (region == null)
            {
                // Returning here leaves the cache as the last successful call built it.
                return Enumerable.Empty<object>();
            }

            // The cache is rebuilt on every call, one entry per language text that has a text for
            // the region, in the order the language texts are listed, using only the first region
            // of the previous step.
            this.cache.Clear();
            foreach (var item in this.languageTexts)
            {
                var langText = item.Texts.FirstOrDefault(x => x.RegionId == region.ID);
                if (langText != null)
                {
                    this.cache.Add(langText);
                }
            }

            if (token != string.Empty)
            {
                // An empty token keeps every entry; any other token keeps only entries whose text
                // equals it, ignoring case.
                this.cache = this.cache.Where(x => x.Text.Equals(token, StringComparison.CurrentCultureIgnoreCase)).ToList();
            }

            return this.cache;
        }

        /// <summary>
        /// 是否有下個 filter 項目
        /// </summary>
        /// <param name="token">要使用 token 再進行一次過濾</param>
        /// <param name="filter">前個 filter</param>
        /// <returns>沒有下個 filter 項目</returns>
        public bool HasItem(string token, IFilterItem filter)
        {
            // This runs GetItem in full, so it also replaces the cache that GetFilterItem reads.
            return this.GetItem(token, filter).Any();
        }

        #endregion
    }
}
