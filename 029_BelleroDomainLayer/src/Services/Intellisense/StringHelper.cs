/*
 * Splits intellisense input into tokens at '.', '@' and ' ' outside square brackets and finds the
 * part still being typed. It also normalizes the token list for a query: a leading space is
 * dropped, a default service name goes in front unless the list starts with '@', and
 * single-character separators and the search term are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class StringHelper
    {
        #region Constants and Fields

        public const char At = '@';

        public const char Dot = '.';

        public const char Empty = ' ';

        public const string Identifier = "$";

        public char[] keywords = new[] { Dot, At, Empty };

        #endregion

        #region Public Methods
        public string GetLastSearchText(string text)
        {
            int at = text.LastIndexOf(At), dot = text.LastIndexOf(Dot), empty = text.LastIndexOf(Empty);
            int index = Math.Max(at, dot);
            index = Math.Max(index, empty);

            if (index == -1)
            {
                return text;
            }

            if (at != index)
            {
                index++;
            }

            return text.Substring(index);
        }

        /// <summary>
        /// Cuts out the last case-insensitive occurrence of that part, so "Alarm.Na" becomes
        /// "Alarm.". If the part is empty or whitespace, the text is returned as it is.
        /// </summary>
        public string GetResolvedText(string text)
        {
            string lastSearchText = this.GetLastSearchText(text);

            if (!string.IsNullOrWhiteSpace(lastSearchText))
            {
                string searchText = text.Remove(text.LastIndexOf(lastSearchText, StringComparison.CurrentCultureIgnoreCase), lastSearchText.Length);
                return searchText;
            }

            return text;
        }

        public List<string> GetSearchText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new List<string>();
            }

            var tokens = GetTokens(text);
            // Keeps the tokens from the last space or '@' token onward, that token included. "foo
            // @Alarm.Na" tokenizes to "foo", " ", "@", "Alarm", ".", "Na" and yields the last
            // four. With neither token present the index is 0 and all tokens are returned.
            int empty = tokens.LastIndexOf(Empty.ToString());
            int at = tokens.LastIndexOf(At.ToString());

            int index = Math.Max(empty, at);
            index = Math.Max(index, 0);

            return tokens.Skip(index).Take(tokens.Count - index).ToList();
        }

        /// <summary>
        /// Words collect in sb and separators in sbree, and switching from one to the other flushes
        /// it. Each space is its own token, but runs of '.' and '@' merge, so "a..b" gives "a",
        /// "..", "b". Inside brackets separators stay in the word, so "a[b.c].d" gives "a[b.c]",
        /// ".", "d". An unmatched ']' is ignored.
        /// </summary>
        public List<string> GetTokens(string text)
        {
            var tokens = new List<string>();
            var sb = new StringBuilder();
            var sbree = new StringBuilder();
            var bracket = new Stack<char>();

            for (int i = 0; i < text.Length; i++)
            {
                var letter = text[i];

                if (IsEqual("[", letter))
                {
                    bracket.Push(letter);
                }

                if (IsEqual("]", letter) && bracket.Count != 0)
                {
                    bracket.Pop();
                }

                if (IsKeyWord(letter) && bracket.Count == 0)
                {
                    if (sb.Length != 0)
                    {
                        tokens.Add(sb.ToString());
                        sb = new StringBuilder();
                    }

                    if (letter == Empty)
                    {
                        if (sbree.Length != 0)
                        {
                            tokens.Add(sbree.ToString());
                            sbree = new StringBuilder();
                        }

                        tokens.Add(letter.ToString());
                    }
                    else
                    {
                        sbree.Append(letter);
                    }
                }
                else
                {
                    if (sbree.Length != 0)
                    {
                        tokens.Add(sbree.ToString());
                        sbree = new StringBuilder();
                    }

                    sb.Append(letter);
                }
            }

            if (sb.Length != 0)
            {
                tokens.Add(sb.ToString());
            }

            if (sbree.Length != 0)
            {
                tokens.Add(sbree.ToString());
            }

            return tokens;
        }

        public List<string> IgnoreKeywords(List<string> tokens, string searchTerm)
        {
            // Drops only one-character separator tokens. The search term is matched ordinally and
            // case-sensitively.
            return tokens.Where(x => !IsKeyword(x)).Where(x => !x.Equals(searchTerm)).ToList();
        }

        public bool IsEqual(string item, char key)
        {
            // The length check keeps char.Parse from ever getting a longer string.
            return item.Length == 1 && Equals(char.Parse(item), key);
        }

        public bool IsKeyword(string letter)
        {
            return this.IsEqual(letter, At) || this.IsEqual(letter, Empty) || this.IsEqual(letter, Dot);
        }

        public bool IsLastTokenKeyword(List<string> tokens)
        {
            if (tokens.Any())
            {
                var lastToken = tokens.LastOrDefault();
                return lastToken != null && lastToken.Length == 1 && IsKeyWord(char.Parse(lastToken));
            }

            return false;
        }

        /// <summary>
        /// Returns false when the search term is empty and there are no tokens, or only a lone
        /// space or dot. RemoveAt and Insert change the caller's list before it is replaced by the
        /// filtered copy. With default "Svc" and term "Na", the tokens "Alarm", ".", "Na" become
        /// "Svc", "Alarm". Starting from "@" instead, they become just "Alarm".
        /// </summary>
        public bool NormalizeTokens(ref List<string> tokens, string defaultService, string searchTerm)
        {
            if (string.IsNullOrEmpty(searchTerm))
            {
                if (tokens.Count == 1)
                {
                    if (this.IsEqual(tokens.FirstOrDefault(), Empty) || this.IsEqual(tokens.FirstOrDefault(), Dot))
                    {
                        return false;
                    }
                }

                if (tokens.Count == 0)
                { 
                    return false;
                }
            }

            if (tokens.Any() && this.IsEqual(tokens.FirstOrDefault(), Empty))
            {
                tokens.RemoveAt(0);
            }

            if (!tokens.Any() || !this.IsEqual(tokens.FirstOrDefault(), At))
            {
                tokens.Insert(0, defaultService);
            }

            tokens = this.IgnoreKeywords(tokens, searchTerm);

            return true;
        }

        #endregion

        #region Methods

        private bool IsKeyWord(char letter)
        {
            return Equals(letter, At) || Equals(letter, Empty) || Equals(letter, Dot);
        }

        #endregion
    }
}
