/*
 * Keeps static state shared across the application: a collection of child items and a group-added
 * flag.
 */
using System.Collections.ObjectModel;

namespace Bellero.Utilities
{
    [CoverageExclude]
    public static class XmlEquipmentGroupInfo
    {
        /// <summary>
        /// Stays null until some caller assigns a collection.
        /// </summary>
        public static ObservableCollection<object> ChildItems { get; set; }
        public static bool                         IsGroupAdded { get; set; }
    }
}
