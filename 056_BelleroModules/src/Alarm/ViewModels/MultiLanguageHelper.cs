namespace Bellero.Modules.Alarm.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Services.Multilanguage;

    /// <summary>
    /// Supplies the functions behind a message text box that suggests indexed texts from the
    /// multilanguage manager. The suggestions are always the list for the manager's currently
    /// selected region.
    /// </summary>
    public static class MultiLanguageHelper
    {
        public static Func<string, object, string> UpdateMessageValueFunc
        {
            get
            {
                // Accepting a suggestion puts the indexed text's Text into the box. If the
                // selected item is not an IIndexedText, the typed text is kept unchanged.
                return (text, selectedItem) =>
                {
                    IIndexedText indexedText = selectedItem as IIndexedText;
                    if (indexedText == null)
                    {
                        return text;
                    }

                    return indexedText.Text;
                };
            }
        }

        public static IEnumerable<object> MessageCandidates(IMultiLanguageManager manager)
        {
            // The manager is required and is checked on call, before any list is read.
            if (manager == null)
            {
                throw new ArgumentNullException();
            }

            return manager.GetIndexedTextList(manager.SelectedRegionID);
        }

        public static Func<string, IEnumerable<object>, IEnumerable<object>> MessageFilterFunc(IMultiLanguageManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException();
            }

            // The returned filter captures the manager, so SelectedRegionID is read each time the
            // filter runs and not when the filter is built.
            return (text, items) =>
            {
                // An empty box shows the incoming items unchanged.
                if (string.IsNullOrEmpty(text))
                {
                    return items;
                }

                // For non-empty text the incoming items are ignored. The list is fetched again and
                // filtered by a case-insensitive prefix, so "al" matches "Alarm 1".
                return manager.GetIndexedTextList(manager.SelectedRegionID).Where(x => x.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase));
            };
        }
    }
}
