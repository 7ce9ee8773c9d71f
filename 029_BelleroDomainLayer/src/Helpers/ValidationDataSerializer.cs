/*
 * Converts between feedback item objects and a plain string-keyed dictionary form. Serialize
 * collects each item's save dictionary into a list stored under one key. Deserialize reads that
 * list back and builds an item for each entry whose "Type" string names a known feedback item
 * class, passing the entry dictionary to that class's constructor. Both methods use the same key
 * constant, which is what lets one read what the other writes.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers
{
    public static class ValidationDataSerializer
    {
        #region Constants

        /// <summary>
        /// The single top-level key under which the list of item dictionaries is written and read.
        /// </summary>
        private const string FeedbakItemsKey = "FeedbackItems";

        #endregion Constants

        #region Methods

        /// <summary>
        /// Being an iterator, none of these checks run until enumeration starts, and enumerating
        /// the result twice parses the dictionary twice. A null or empty dictionary, a missing key
        /// or a value that is not a list each give an empty sequence rather than an exception.
        /// </summary>
        public static IEnumerable<IFeedbackItem> Deserialize(IDictionary<string, object> data)
        {
            if (data == null)
                yield break;

            if (!data.Any())
                yield break;

            object feedbackItems;
            if (!data.TryGetValue(FeedbakItemsKey, out feedbackItems))
                yield break;

            // The value must implement IList<object>, which a List<object> such as Serialize
            // writes does. A List<Dictionary<string, object>> fails this cast because generic
            // lists are invariant, so the whole result would be empty.
            var items = feedbackItems as IList<object>;

            if (items == null)
                yield break;

            // OfType drops null entries and entries that are not string-keyed dictionaries.
            foreach (var item in items.OfType<IDictionary<string, object>>())
            {
                object type;
                // An entry with no "Type", a non-string Type or an unrecognised name is skipped
                // silently. Matching is exact and case-sensitive, so "screenFeedbackItem" yields
                // nothing.
                if (item.TryGetValue("Type", out type))
                {
                    if (type is string)
                    {
                        switch (type as string)
                        {
                            case "ScreenFeedbackItem":
                                // When enumeration resumes after the yield, break leaves the
                                // switch and the loop moves to the next entry, so each entry
                                // produces at most one item.
                                yield return new ScreenFeedbackItem(item);
                                break;

                            case "VariableFeedbackItem":
                                yield return new VariableFeedbackItem(item);
                                break;

                            case "AlarmFeedbackItem":
                                yield return new AlarmFeedbackItem(item);
                                break;

                            case "ScreenFolderFeedbackItem":
                                yield return new ScreenFolderFeedbackItem(item);
                                break;

                            case "VariableTypeFeedbackItem":
                                yield return new VariableTypeFeedbackItem(item);
                                break;

                            case "LanguageFeedbackItem":
                                yield return new LanguageFeedbackItem(item);
                                break;

                            case "LanguageTextFeedbackItem":
                                yield return new LanguageTextFeedbackItem(item);
                                break;

                            case "SystemArchitectureFeedbackItem":
                                yield return new SystemArchitectureFeedbackItem(item);
                                break;

                            case "ConverterFeedbackItem":
                                yield return new ConverterFeedbackItem(item);
                                break;

                            case "UserGroupFeedbackItem":
                                yield return new UserGroupFeedbackItem(item);
                                break;

                            case "UserFeedbackItem":
                                yield return new UserFeedbackItem(item);
                                break;

                            case "SettingsFeedbackItem":
                                yield return new SettingsFeedbackItem(item);
                                break;

                            case "OperationLogFeedbackItem":
                                yield return new OperationLogFeedbackItem(item);
                                break;

                            case "RecipeFeedbackItem":
                                yield return new RecipeFeedbackItem(item);
                                break;

                            case "RecipeControlFeedbackItem":
                                yield return new RecipeControlFeedbackItem(item);
                                break;

                            case "LoggingGroupFeedbackItem":
                                yield return new LoggingGroupFeedbackItem(item);
                                break;

                            case "LoggingRecordFeedbackItem":
                                yield return new LoggingRecordFeedbackItem(item);
                                break;

                            case "KeypadModelFeedbackItem":
                                yield return new KeypadModelFeedbackItem(item);
                                break;

                            case "BlockFeedbackItem":
                                yield return new BlockFeedbackItem(item);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The result is always a new dictionary. For null or empty input it has no key at all
        /// rather than an empty list. Any() and the later loop each enumerate the input, so a lazy
        /// sequence runs twice.
        /// </summary>
        public static IDictionary<string, object> Serialize(IEnumerable<IFeedbackItem> items)
        {
            if (items == null || !items.Any())
                return new Dictionary<string, object>();

            var data = new Dictionary<string, object>();
            var itemDictionaries = new List<object>();

            foreach (var item in items)
            {
                // Null items are dropped, so input made only of nulls still writes the key with an
                // empty list.
                if (item != null)
                    itemDictionaries.Add(item.GetSaveDictionary());
            }

            // The list is typed List<object> so Deserialize's IList<object> cast accepts this
            // dictionary when it is passed back directly.
            data[FeedbakItemsKey] = itemDictionaries;

            return data;
        }

        #endregion Methods
    }
}
