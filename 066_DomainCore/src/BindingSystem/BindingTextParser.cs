using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Domain.Core.BindingSystem
{
    /// <summary>What a binding text reads as: whether it is a well-formed expression, and the project objects it names.</summary>
    public class BindingParseResult
    {
        public bool IsValid { get; set; }

        public IList<BindingSource> BindingSources { get; } = new List<BindingSource>();
    }

    /// <summary>Reads the text of a binding (a converter's expression, for instance).</summary>
    public interface IBindingTextParser
    {
        BindingParseResult TryParseBindingText(BindingType bindingType, string bindingText);
    }

    /// <summary>
    /// Reads a binding text over the open project: it is well formed when its brackets pair and its quotes close; its
    /// sources are the project's variables that its names name (a member or element path names the variable it starts
    /// with), once each.
    /// </summary>
    public class BindingTextParser : IBindingTextParser
    {
        private static readonly Regex Names = new Regex(@"(?<![\w$.])[A-Za-z_]\w*", RegexOptions.CultureInvariant);
        private static readonly Regex Literals = new Regex("\"[^\"]*\"|'[^']*'", RegexOptions.CultureInvariant);

        private readonly ProjectStore _store;

        public BindingTextParser(ProjectStore store)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
        }

        public BindingParseResult TryParseBindingText(BindingType bindingType, string bindingText)
        {
            var result = new BindingParseResult();
            if (string.IsNullOrWhiteSpace(bindingText))
            {
                return result;
            }

            var code = Literals.Replace(bindingText, string.Empty);
            result.IsValid = code.IndexOfAny(new[] { '"', '\'' }) < 0 && BracketsPair(code);
            if (!result.IsValid)
            {
                return result;
            }

            Dictionary<string, Guid> variables;
            lock (_store.Objects)
            {
                variables = _store.Objects.OfType<Variable>().Where(v => v.ParentId == null).GroupBy(v => v.Name, StringComparer.Ordinal)
                    .ToDictionary(g => g.Key, g => g.First().UniqueId, StringComparer.Ordinal);
            }

            foreach (var name in Names.Matches(code).Cast<Match>().Select(m => m.Value).Distinct())
            {
                if (variables.TryGetValue(name, out var id))
                {
                    result.BindingSources.Add(new BindingSource { ObjectType = ObjectType.Variable, ObjectFullName = name, ObjectId = id });
                }
            }

            return result;
        }

        private static bool BracketsPair(string code)
        {
            var open = new Stack<char>();
            foreach (var c in code)
            {
                switch (c)
                {
                    case '(':
                    case '[':
                        open.Push(c);
                        break;
                    case ')':
                        if (open.Count == 0 || open.Pop() != '(') return false;
                        break;
                    case ']':
                        if (open.Count == 0 || open.Pop() != '[') return false;
                        break;
                }
            }

            return open.Count == 0;
        }
    }
}
