/*
 * Holds string keys that name screen-design views and explorers and sorts some of them into two
 * sets. IsSupported accepts a key found in either the explorer set or the editor set, and IsEditor
 * accepts only keys in the editor set. Keys that are declared but belong to neither set, such as
 * the binding selectors and the duplicate-wizard views, count as unsupported.
 */
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign
{
    internal static class ViewKeys
    {
        public const string ScreensRootFolder = "ScreensRootFolder";
        public const string ContentsRootFolder = "ContentsRootFolder";
        public const string GlobalScriptsRootFolder = "GlobalScriptsRootFolder";
        public const string KeyPadRootFolder = "KeyPadRootFolder";
        public const string Folder = "Folder";
        public const string ContentFolder = "ContentFolder";
        public const string ScreenExplorer = "ScreenExplorer";
        public const string ContentExplorer = "ContentExplorer";
        public const string GlobalScriptExplorer = "GlobalScriptExplorer";
        public const string NumericKeyPadExplorer = "NumericKeyPadExplorer";
        public const string StringKeyPadExplorer = "StringKeyPadExplorer";
        public const string ScreenView = "ScreenView";
        public const string BlockEditorView = "BlockEditorView";
        public const string TextScriptEditorView = "TextScriptEditorView";
        public const string LocalVariableView = "LocalVariableView";
        public const string ScreenDesignContainerView = "ScreenDesignContainerView";
        public const string GraphicObjectBindingSelectorView = "GraphicObjectBindingSelectorView";
        public const string LocalVariableBindingSelectorView = "LocalVariableBindingSelectorView";
        public const string LocalVariableDuplicateStartView = "LocalVariableDuplicateStartView";
        public const string LocalVariableBindingDataGrid = "LocalVariableBindingDataGrid";
        public const string GraphicObjectDuplicateStartView = "GraphicObjectDuplicateStartView";
        public const string GraphicObjectDuplicateBindingConfiguration = "GraphicObjectDuplicateBindingConfiguration";
        public const string GraphicObjectDuplicateDeviceAddressView = "GraphicObjectDuplicateDeviceAddressView";
        public const string GraphicObjectDuplicateErrorView = "GraphicObjectDuplicateErrorView";
        public const string GraphicObjectDuplicateSummaryView = "GraphicObjectDuplicateSummaryView";

        /// <summary>
        /// Root folders, explorers and folder nodes. The sets use the default string comparer,
        /// which is case-sensitive, so "screenview" does not match ScreenView.
        /// </summary>
        private static readonly HashSet<string> ExplorerKeys = new HashSet<string>
        {
            ScreensRootFolder,
            ContentsRootFolder,
            GlobalScriptsRootFolder,
            KeyPadRootFolder,
            ScreenExplorer,
            ContentExplorer,
            GlobalScriptExplorer,
            NumericKeyPadExplorer,
            StringKeyPadExplorer,
            Folder,
            ContentFolder
        };

        /// <summary>
        /// Every editor key is also a supported key, through IsSupported.
        /// </summary>
        private static readonly HashSet<string> EditorKeys = new HashSet<string>
        {
            ScreenView,
            BlockEditorView,
            TextScriptEditorView,
            LocalVariableView
        };

        /// <summary>
        /// Example: "Folder" is true through ExplorerKeys, "LocalVariableView" is true through
        /// EditorKeys, and "GraphicObjectDuplicateSummaryView" is false; a null key is not found in
        /// either set and gives false.
        /// </summary>
        public static bool IsSupported(string key)
        {
            return ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
        }

        /// <summary>
        /// Example: "BlockEditorView" gives true, while "Folder" gives false even though
        /// IsSupported accepts it.
        /// </summary>
        public static bool IsEditor(string key)
        {
            return EditorKeys.Contains(key);
        }
    }
}
