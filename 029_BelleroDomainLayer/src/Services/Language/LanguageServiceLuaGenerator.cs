/*
 * Builds the Lua source for a language region (its font type) and for a language string table (ID
 * and text pairs).
 */
using Bellero.DomainLayer.Helpers.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Bellero.DomainLayer.Services.Language
{
	internal class LanguageServiceLuaGenerator
	{
		static readonly string LanguageRegionStringFormat = "\t{{ FontType = {0}, }},";
		static readonly string LanguageRegionLuaStringFormat = "return" + Environment.NewLine + "{{" + Environment.NewLine + "{0}}}" + Environment.NewLine + Environment.NewLine;
		static readonly string LanguageTextStringFormat = "return " + Environment.NewLine + "{{" + Environment.NewLine + "\t{0}}}" + Environment.NewLine;

		internal static string GenerateLanguageRegionLua(int fontType)
		{
			string languageRegionStringBody = string.Empty;
			StringBuilder stringBuilder = new StringBuilder();

			// Writes the font type in uppercase hexadecimal, so 255 becomes "0xFF". The doubled
			// braces in the formats above come out as single Lua braces.
			string fonttype = string.Format(CultureInfo.InvariantCulture, "0x{0:X}", fontType);
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, LanguageRegionStringFormat, fonttype));

			if (!string.IsNullOrEmpty(stringBuilder.ToString()))
			{
				// The builder always holds at least one line here, so this branch always runs.
				languageRegionStringBody = string.Format(CultureInfo.InvariantCulture, LanguageRegionLuaStringFormat, stringBuilder);
			}

			return languageRegionStringBody;
		}

		internal static string GenerateLanguageTextLua(IDictionary<int, string> stringTable)
		{
			string languageTextStringBody = string.Empty;

			StringBuilder stringBuilder = new StringBuilder();

			foreach (KeyValuePair<int, string> item in stringTable)
			{
				string value = item.Value.ConvertToStringForLuaCode();
				// Each entry becomes a line such as "{  Id = 5 , Text = ... },", with the text
				// converted by ConvertToStringForLuaCode.
				stringBuilder.AppendLine(FormattableString.Invariant($"{{  Id = {item.Key} , Text = {value} }},\t"));
			}

			// An empty table leaves the builder empty, so an empty string is returned instead of a
			// Lua block.
			if (!string.IsNullOrEmpty(stringBuilder.ToString()))
			{
				languageTextStringBody = string.Format(CultureInfo.InvariantCulture, LanguageTextStringFormat, stringBuilder);
			}

			return languageTextStringBody;
		}
	}
}
