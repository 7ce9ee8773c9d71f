/*
 * Lookup tables that pair the text shown for an option with the value the code works with:
 * operator symbols, alarm conditions, trend operations, days of the month, time units and physical
 * keys. The fields are public, static and not readonly, so every caller shares one instance of
 * each collection, and a change made through one reference is seen by all the others. The
 * dictionaries are built with the default comparer, so key lookups must match the text exactly,
 * including case.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Helpers
{
    public static class OperationItemsLists
    {
        #region Public Fields

        /// <summary>
        /// Four entries, ending with "When Occur"; the list order is the display order.
        /// </summary>
        public static IList<string> AlarmOccurrenceConditions = new List<string>() { "==", "<=", ">=", "When Occur" };
        public static IList<string> AlarmStatusConditions = new List<string>() { "Active", "Return", "Ack", "Change any status" };
        /// <summary>
        /// Tuples are used instead of a dictionary so that the entries keep their order. Finding
        /// the operation for a given label therefore means scanning the list and comparing each
        /// Item1.
        /// </summary>
        public static IList<Tuple<string, BlockTrendOperations>> BlockTrendOperationsList = new List<Tuple<string, BlockTrendOperations>>() { new Tuple<string, BlockTrendOperations>("Clear And Draw", BlockTrendOperations.ClearDraw), new Tuple<string, BlockTrendOperations>("Clear", BlockTrendOperations.Clear), new Tuple<string, BlockTrendOperations>("Draw", BlockTrendOperations.Draw) };
        /// <summary>
        /// Each key is an operator symbol, such as "&lt;=" mapping to LessThanEqual. A lookup with
        /// spaces around the symbol, or with any other text, is not found.
        /// </summary>
        public static IDictionary<string, ComparisonType> ComparisonTable = new Dictionary<string, ComparisonType>() { { "==", ComparisonType.Equal }, { "!=", ComparisonType.NotEqual }, { "<", ComparisonType.LessThan }, { "<=", ComparisonType.LessThanEqual }, { ">", ComparisonType.GreaterThan }, { ">=", ComparisonType.GreaterThanEqual } };
        /// <summary>
        /// The left list has six entries and the right list has seven. The only difference is that
        /// "==" appears in the right list alone.
        /// </summary>
        public static IList<string> ConditionTriggerLeft = new List<string>() { "", "<", "<=", ">", ">=", "!=" };
        public static IList<string> ConditionTriggerRight = new List<string>() { "", "<", "<=", ">", ">=", "==", "!=" };
        /// <summary>
        /// There are 32 entries. For indices 0 to 30, index i stands for day i+1, so index 20 is
        /// "21st". Index 31 is "End of Month".
        /// </summary>
        public static IList<string> Dates = new List<string>() { "1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th", "9th", "10th", "11th", "12th", "13th", "14th", "15th", "16th", "17th", "18th", "19th", "20th", "21st", "22nd", "23rd", "24th", "25th", "26th", "27th", "28th", "29th", "30th", "31st", "End of Month" };
        public static IDictionary<string, LogicalConditionType> LogicalConditionTable = new Dictionary<string, LogicalConditionType>() { { "&&", LogicalConditionType.And }, { "||", LogicalConditionType.Or } };
        public static IDictionary<string, NotType> NotTable = new Dictionary<string, NotType>() { { "!", NotType.SimpleNot }, { "~", NotType.Complement } };
        /// <summary>
        /// The values are plain integers from 0 to 3 rather than an enum, in the order the units
        /// are listed.
        /// </summary>
        public static IDictionary<string, int> PeriodicUnits = new Dictionary<string, int>() { { "OneHundredMsecs", 0 }, { "Secs", 1 }, { "Mins", 2 }, { "Hours", 3 } };
        /// <summary>
        /// There are 20 entries and the keys use mixed case. Because the comparer is
        /// case-sensitive, looking up "Servo" misses the "SERVO" key.
        /// </summary>
        public static IDictionary<string, PhysicalKeyTypes> PhysicalKeyTable = new Dictionary<string, PhysicalKeyTypes>() { { "SERVO", PhysicalKeyTypes.Servo }, { "GO TO POINT", PhysicalKeyTypes.Go_to_point }, { "Play", PhysicalKeyTypes.Play }, { "Pause", PhysicalKeyTypes.Pause }, { "1stMinus", PhysicalKeyTypes.Minus_1st }, { "1stPlus", PhysicalKeyTypes.Plus_1st }, { "2ndMinus", PhysicalKeyTypes.Minus_2nd }, { "2ndPlus", PhysicalKeyTypes.Plus_2nd }, { "3rdMinus", PhysicalKeyTypes.Minus_3rd }, { "3rdPlus", PhysicalKeyTypes.Plus_3rd }, { "4thMinus", PhysicalKeyTypes.Minus_4th }, { "4thPlus", PhysicalKeyTypes.Plus_4th }, { "5thMinus", PhysicalKeyTypes.Minus_5th }, { "5thPlus", PhysicalKeyTypes.Plus_5th }, { "6thMinus", PhysicalKeyTypes.Minus_6th }, { "6thPlus", PhysicalKeyTypes.Plus_6th }, { "SLOW", PhysicalKeyTypes.Slow }, { "FAST", PhysicalKeyTypes.Fast }, { "JOG MODE", PhysicalKeyTypes.Jog_mode }, { "SMART FRAME", PhysicalKeyTypes.Smart_Frame } };
        /// <summary>
        /// Two of the labels end with a trailing space. Any code that matches an entry by its text
        /// has to include that space.
        /// </summary>
        public static IList<Tuple<string, TrendGraphOperations>> TrendGraphOperationsList = new List<Tuple<string, TrendGraphOperations>>() { new Tuple<string, TrendGraphOperations>("Mode change", TrendGraphOperations.ModeChange), new Tuple<string, TrendGraphOperations>("Move Cursor to New data point", TrendGraphOperations.NewDataPoint), new Tuple<string, TrendGraphOperations>("Move Cursor to Past data point", TrendGraphOperations.PastDataPoint), new Tuple<string, TrendGraphOperations>("Move Graph plot to New time ", TrendGraphOperations.NewTime), new Tuple<string, TrendGraphOperations>("Move Graph plot to Past time ", TrendGraphOperations.PastTime) };

        #endregion Public Fields
    }
}
