/*
 * Pairs entries from two NameValueCollection configuration sections by position, giving name and
 * description tuples for the start page.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using Bellero.Core.Annotations;

namespace Bellero.Main.ViewModels
{
	public static class StartPageHelper
	{
		public static IEnumerable<(string, string)> EnumerateNameAndDescriptionFromConfig(
			[NotNull] string nameKey,
			[NotNull] string descriptionKey)
		{
			if (nameKey == null) throw new ArgumentNullException(nameof(nameKey));
			if (descriptionKey == null) throw new ArgumentNullException(nameof(descriptionKey));

			var names = GetConfigEntry(nameKey);
			// If the name section is missing or empty, the method returns no pairs and never reads
			// the description section.
			if (names == null || names.Count == 0)
			{
				return Enumerable.Empty<(string, string)>();
			}

			var descriptions = GetConfigEntry(descriptionKey);

			// Pairs are produced only when both sections have the same count. For example, three
			// names with two descriptions give an empty sequence. The enumerated keys serve only
			// as an index, and the values at the same index i are paired.
			return names.Count == descriptions?.Count
				? names.OfType<string>().Select((_, i) => (names[i], descriptions[i]))
				: Enumerable.Empty<(string, string)>();
		}

		private static NameValueCollection GetConfigEntry(string key)
		{
			return ConfigurationManager.GetSection(key) as NameValueCollection;
		}
	}
}
