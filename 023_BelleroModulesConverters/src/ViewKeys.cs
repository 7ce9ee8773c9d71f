/*
 * Defines the string keys for the converter explorer and editor views, each equal to its own name.
 * It also provides lookups that tell whether a key belongs to this module and whether it opens an
 * editor.
 */
using System.Collections.Generic;

namespace Bellero.Modules.Converters
{
  internal static class ViewKeys
  {
    #region Explorer keys

    public const string UserDefinedConverterExplorer = nameof(UserDefinedConverterExplorer);

    #endregion

    #region Editor keys

    public const string UserDefinedConverterEditor = nameof(UserDefinedConverterEditor);

    #endregion

    #region Lookups

    private static readonly HashSet<string> ExplorerKeys = new()
    {
      UserDefinedConverterExplorer
    };

    private static readonly HashSet<string> EditorKeys = new()
    {
      UserDefinedConverterEditor
    };

    #endregion

    public static bool IsSupported(string key) => ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
    /// <summary>
    /// For example, the explorer key is supported, but IsEditor returns false for it.
    /// </summary>
    public static bool IsEditor(string key) => EditorKeys.Contains(key);
  }
} // namespace Bellero.Modules.Converters.ViewKeys.cs
