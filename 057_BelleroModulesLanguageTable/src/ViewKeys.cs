/*
 * Names the two view keys this module handles, one explorer and one editor, and answers whether a
 * key is supported or is the editor key, using case-sensitive set lookups.
 */
using System.Collections.Generic;

namespace Bellero.Modules.LanguageTable;

internal static class ViewKeys
{
	public const string LanguageTableExplorer = "LanguageTableExplorer";
	public const string LanguageTableEditor = "LanguageTableEditor";

	private static readonly HashSet<string> ExplorerKeys = new() { LanguageTableExplorer };

	private static readonly HashSet<string> EditorKeys = new() { LanguageTableEditor };

	public static bool IsSupported(string key)
	{
		return ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
	}

	public static bool IsEditor(string key)
	{
		return EditorKeys.Contains(key);
	}
}
