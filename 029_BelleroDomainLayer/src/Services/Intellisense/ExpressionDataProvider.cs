/*
 * Offers completions across several services, whose names are listed with an '@' prefix. Refresh
 * splits the text through StringHelper and peels the last unfinished token off as the filter term.
 * FindChild then either hands the remaining tokens to the one service the first token matches, or
 * lists the matching non-default services. Results replace CurrentItem and a collection Reset is
 * raised. GetPostfix appends '.' after a chosen '@' name so that the next token addresses that
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class ExpressionDataProvider : BaseFilterDataProvider
    {
        /// <summary>
        /// Overrides the base default of 15; FindChild passes this -1 as the item count to a
        /// service's GetItem.
        /// </summary>
        public override int Count => -1;

        public ExpressionDataProvider(IList<IServiceWrapper> service)
        {
            Services = service;
            // FindChild reads DefaultService.Name, so the supplied list must contain a wrapper
            // with IsDefault set; otherwise this is null.
            DefaultService = service.FirstOrDefault(x => x.IsDefault);
            CurrentItem = new List<string>();
            FilterTxt = string.Empty;
        }

        public IEnumerable<IServiceWrapper> Services { get; }

        protected override ISearchResult FindChild(List<string> tokens, string searchTerm)
        {
            if (!Helper.NormalizeTokens(ref tokens, DefaultService.Name, searchTerm))
            {
                return Empty;
            }

            var services = GetService(tokens, searchTerm);

            // Example: tokens ["Rec", "x"] match only Recipe by prefix, so Recipe's GetItem
            // receives ["x"] and the term.
            if (services.Count == 1 && tokens.Count > 0 && services.FirstOrDefault() != null)
            {
                // If 1 service found -> pass the rest of the tokens to it.
                return services.FirstOrDefault()?.GetItem(tokens.Skip(1), searchTerm, Count);
            }

            if (services.Count != 0)
            {
                // Reached with several matches, or with one match but no tokens. For example, term
                // "Al" with no tokens matches only AllAlarm and yields "@AllAlarm". The default
                // service is left out, so a lone match on it yields an empty list. HasMore is
                // false.
                return new SearchResult(services.Where(x => !x.IsDefault).Select(x => "@" + x.Name), false);
            }

            return Empty;
        }

        public override string GetPostfix(string text)
        {
            // Example: "@Recipe" becomes "@Recipe.", while an empty string gives '\0' from
            // FirstOrDefault and is returned unchanged.
            return Equals(text.FirstOrDefault(), '@') ? text + "." : text;
        }

        public List<IServiceWrapper> GetService(List<string> tokens, string searchTerm)
        {
            // Matching is a case-insensitive, current-culture prefix test on Name. When tokens are
            // present, only the first token is used and searchTerm is ignored; with neither tokens
            // nor a term, every service is returned.
            if (tokens.Count == 0 && !string.IsNullOrEmpty(searchTerm))
            {
                return Services.Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase)).ToList();
            }
            else if (tokens.Count > 0)
            {
                var searchToken = tokens.First();
                return Services.Where(x => x.Name.StartsWith(searchToken, System.StringComparison.CurrentCultureIgnoreCase)).ToList();
            }

            return Services.ToList();
        }

        public override bool Refresh(string text)
        {
            FilterTxt = string.Empty;
            var searchText = Helper.GetSearchText(text);
            // A last token that is not a keyword is the word still being typed. It becomes
            // FilterTxt and is removed from the token list, unlike in FilterDataProvider, which
            // keeps it.
            if (!string.IsNullOrEmpty(text) && !Helper.IsLastTokenKeyword(searchText))
            {
                FilterTxt = searchText.LastOrDefault();
                searchText.RemoveAt(searchText.Count - 1);
            }

            var child = FindChild(searchText, FilterTxt);
            // A null result clears the list, and the Reset event tells bound views to read the
            // enumerator again.
            CurrentItem = child?.Data ?? new List<string>();
            OnCollectionReset();
            return child?.HasMore ?? false;
        }
    }
}
