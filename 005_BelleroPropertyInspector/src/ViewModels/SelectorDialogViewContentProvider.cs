/*
 * Looks up a selector dialog view by key in a static dictionary, returning null when the key is
 * absent.
 */
using Bellero.Utilities;
using System.Collections.Generic;
using System.Windows;

namespace Bellero.PropertyInspector.ViewModels
{
    [CoverageExclude]
    public static class SelectorDialogViewContentProvider
    {
        private static readonly IDictionary<string, FrameworkElement> SelectorViews;

        static SelectorDialogViewContentProvider()
        {
            SelectorViews = new Dictionary<string, FrameworkElement>();
        }

        public static object GetDialogViewContent(string selectorViewKey)
        {
            // A null key makes ContainsKey throw.
            return SelectorViews.ContainsKey(selectorViewKey) ? SelectorViews[selectorViewKey] : null;
        }
    }
}
