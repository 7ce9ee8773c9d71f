/*
 * Defines the string keys for the variables module's views and sorts them into explorer and editor
 * sets. IsSupported accepts a key from either set, and IsEditor accepts only editor keys. For
 * example, "SymbolFolder" is supported but is not an editor, so navigation treats it as an
 * explorer view, while "SymbolLinkEditor" passes both checks. Lookups use the default
 * case-sensitive string comparison, and a null key matches neither set, so both methods return
 * false for it.
 */
using System.Collections.Generic;

namespace Bellero.Modules.Variables
{
    static class ViewKeys
    {
        public const string AllVariablesFolder = "AllVariablesFolder";
        public const string VariableFolder = "VariableFolder";
        public const string VariableEditor = "VariableEditor";
        public const string VariableFolderEditor = "VariableFolderEditor";
        public const string SymbolLinkExplorer = "SymbolLinkExplorer";
        public const string SymbolLinkEditor = "SymbolLinkEditor";
        public const string SymbolFolder = "SymbolFolder";
        public const string AllUdtExplorer = "AllUdtExplorer";
        public const string UdtStructureExplorer = "UdtStructureExplorer";
        public const string UdtArrayExplorer = "UdtArrayExplorer";
        public const string ScanRateExplorer = "ScanRateExplorer";

        public const string ScanRateEditor = "ScanRateEditor";
        public const string AllUdtEditor = "AllUdtEditor";
        public const string UdtArrayEditor = "UdtArrayEditor";
        public const string UdtStructureEditor = "UdtStructureEditor";


        /// <summary>
        /// The explorer set has eight keys and the editor set has seven, and no key appears in
        /// both. Every key in either set also has an entry in the controller's view composition
        /// map, so adding a key here also needs a matching map entry, or navigation to it throws.
        /// </summary>
        private static readonly HashSet<string> ExplorerKeys = new HashSet<string>()
            {
                AllVariablesFolder,
                VariableFolder,
                AllUdtExplorer,
                UdtStructureExplorer,
                UdtArrayExplorer,
                SymbolLinkExplorer,
                SymbolFolder,
                ScanRateExplorer
            };

        private static readonly HashSet<string> EditorKeys = new HashSet<string>()
            {
                VariableEditor,
                VariableFolderEditor,
                SymbolLinkEditor,
                ScanRateEditor,
                AllUdtEditor,
                UdtArrayEditor,
                UdtStructureEditor
            };

        public static bool IsSupported(string key)
        {
            return ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
        }


        public static bool IsEditor(string key)
        {
            return EditorKeys.Contains(key);
        }
    }
}
