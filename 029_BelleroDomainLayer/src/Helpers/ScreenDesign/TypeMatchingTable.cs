/*
 * Decides which data-type names may feed which target type when binding, using string names from
 * both the VariableTypes enum and BuildType. Each per-target "accept source" list adds its own
 * names and then appends a narrower list, so the lists form chains such as INT, then SINT, then
 * BOOL. Two public sets pair target names with these lists. AcceptMatchingTable follows the chains
 * strictly. GenericMatchingTable lets every numeric, BOOL or "Enum" target take any numeric
 * source, and keeps TIME and the date kinds to their own names. Two helpers at the end test a
 * single name against the floating-point lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// Membership tests in the helpers use the default string comparer, which is ordinal and
    /// case-sensitive, so "real" does not match the REAL entry.
    /// </summary>
    public static class TypeMatchingTable
    {
        #region Type definition
        /// <summary>
        /// Lists string-family names from both naming sets, with BuildType.String twice, which
        /// changes no membership result. Because the value is an array seen as IList, Add or Remove
        /// throws NotSupportedException, though existing entries can still be overwritten.
        /// </summary>
        public static IList<string> StringType = new string[] { VariableTypes.STRING.ToString(), VariableTypes.WSTRING.ToString(), 
                                                            BuildType.String, BuildType.StringProperty, BuildType.String};

        /// <summary>
        /// BOOL names are the base of most chains below. In AcceptMatchingTable, each key is a
        /// target name and its value is the list of source names that target accepts. The set
        /// compares whole pairs, not names, so a lookup by target must search on Key.
        /// </summary>
        static IEnumerable<string> BOOLAcceptSourceTable
        {
            // Every getter builds a new array on each read, so the static sets keep the arrays
            // made at type initialization, while the helpers build a fresh one per call.
            get { return new string[] { VariableTypes.BOOL.ToString(), BuildType.Bool, BuildType.BoolProperty , BuildType.Bool}; }
        }
        static IEnumerable<string> SINTAcceptSourceTable
        {
            // SINT accepts its own two names plus the four BOOL names. ToArray turns the
            // concatenation into an array rather than a lazy query that would be re-evaluated
            // later.
            get { return new string[] { VariableTypes.SINT.ToString(), BuildType.SINT }.Concat(BOOLAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> USINTAcceptSourceTable
        {
            // USINT and BYTE share one list, shared by the USINT, BYTE and their BuildType keys.
            // SINT is not appended, so the unsigned chain never includes signed names.
            get { return new string[] { VariableTypes.USINT.ToString(), VariableTypes.BYTE.ToString(), BuildType.BYTE, BuildType.USINT }.Concat(BOOLAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> INTAcceptSourceTable
        {
            // INT adds its five names to the SINT chain. So an INT target accepts SINT or BOOL
            // sources but rejects USINT, UINT and DINT ones.
            get { return new string[] { VariableTypes.INT.ToString(), BuildType.Int, BuildType.IntProperty, BuildType.Int, BuildType.INT }.Concat(SINTAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> UINTAcceptSourceTable
        {
            // UINT and WORD extend the USINT chain. Signed INT and SINT are absent, so a UINT
            // target rejects an INT source.
            get { return new string[] { VariableTypes.UINT.ToString(), VariableTypes.WORD.ToString(), BuildType.UINT, BuildType.WORD }.Concat(USINTAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> DINTAcceptSourceTable
        {
            // DINT holds the TIME names as well as the INT chain, and both DINT and TIME keys use
            // this list. A DINT target therefore accepts TIME, INT, SINT or BOOL, and a TIME
            // target accepts DINT.
            get { return new string[] { VariableTypes.DINT.ToString(), VariableTypes.TIME.ToString(), BuildType.Time, BuildType.DINT }.Concat(INTAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> UDINTAcceptSourceTable
        {
            // UDINT and DWORD have no BuildType names of their own. They only extend the UINT
            // chain.
            get { return new string[] { VariableTypes.UDINT.ToString(), VariableTypes.DWORD.ToString() }.Concat(UINTAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> LINTAcceptSourceTable
        {
            // This is the widest signed chain: LINT, then DINT, INT, SINT and BOOL. That gives 1 +
            // 4 + 5 + 2 + 4 = 16 entries, counting repeats.
            get { return new string[] { VariableTypes.LINT.ToString() }.Concat(DINTAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> ULINTAcceptSourceTable
        {
            // ULINT and LWORD extend the unsigned chain down through UDINT, UINT and USINT to
            // BOOL. No signed or real name is reached.
            get { return new string[] { VariableTypes.ULINT.ToString(), VariableTypes.LWORD.ToString() }.Concat(UDINTAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> REALAcceptSourceTable
        {
            // REAL accepts only REAL, Float and the BOOL names. Because no integer name is in this
            // list, an INT source cannot feed a REAL target in AcceptMatchingTable.
            get { return new string[] { VariableTypes.REAL.ToString(), BuildType.Float }.Concat(BOOLAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> LREALAcceptSourceTable
        {
            // LREAL adds only its own name to the REAL list. IsFloatMatched tests against exactly
            // this list.
            get { return new string[] { VariableTypes.LREAL.ToString() }.Concat(REALAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> TIMEOFDAYAcceptSourceTable
        {
            // Each date or time-of-day list pairs the enum name with its BuildType name and then
            // the BOOL names. None chains to another date kind, so a DATE target rejects
            // DATE_AND_TIME.
            get { return new string[] { VariableTypes.TIME_OF_DAY.ToString(), BuildType.TimeOfDay }.Concat(BOOLAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> DATEAcceptSourceTable
        {
            get { return new string[] { VariableTypes.DATE.ToString(), BuildType.Date }.Concat(BOOLAcceptSourceTable).ToArray(); }
        }
        static IEnumerable<string> DATEANDTIMEAcceptSourceTable
        {
            get { return new string[] { VariableTypes.DATE_AND_TIME.ToString(), BuildType.DateAndTime }.Concat(BOOLAcceptSourceTable).ToArray(); }
        }
        /// <summary>
        /// The three Constant lists match the ones above without the BOOL names.
        /// GenericMatchingTable uses them, so there a TIME_OF_DAY target accepts only TIME_OF_DAY
        /// names.
        /// </summary>
        static IEnumerable<string> ConstantTIMEOFDAYAcceptSourceTable
        {
            get { return new string[] { VariableTypes.TIME_OF_DAY.ToString(), BuildType.TimeOfDay }; }
        }
        static IEnumerable<string> ConstantDATEAcceptSourceTable
        {
            get { return new string[] { VariableTypes.DATE.ToString(), BuildType.Date }; }
        }
        static IEnumerable<string> ConstantDATEANDTIMEAcceptSourceTable
        {
            get { return new string[] { VariableTypes.DATE_AND_TIME.ToString(), BuildType.DateAndTime }; }
        }
        /// <summary>
        /// Holds only TIME names. GenericMatchingTable uses it for its TIME keys, whereas
        /// AcceptMatchingTable gives TIME the whole DINT chain.
        /// </summary>
        static IEnumerable<string> TimeAcceptSourceTable
        {
            get { return new string[] { VariableTypes.TIME.ToString(), BuildType.Time }; }
        }
        /// <summary>
        /// One flat list shared by every numeric, BOOL and "Enum" key in GenericMatchingTable. Any
        /// listed name can therefore feed any of those targets; for example, a BOOL target accepts
        /// a Double source.
        /// </summary>
        static IEnumerable<string> NumericAcceptSourceTable
        {
            get
            {
                // The list mixes enum names, BuildType fields and literal strings such as "BYTE",
                // "WORD" and "Enum". Literals are compared exactly as written. No TIME, date or
                // string name appears, so those sources never reach a numeric target through this
                // list.
                return new string[] { VariableTypes.BOOL.ToString(), BuildType.Bool, BuildType.BoolProperty, BuildType.Bool,
                                      VariableTypes.SINT.ToString(), BuildType.SINT, VariableTypes.USINT.ToString(), VariableTypes.BYTE.ToString(), "BYTE", "USINT",
                                      VariableTypes.INT.ToString(), BuildType.Int, BuildType.IntProperty, BuildType.Int, BuildType.INT, BuildType.Long, BuildType.Double, 
                                      VariableTypes.UINT.ToString(), VariableTypes.WORD.ToString(), "UINT", "WORD",
                                      VariableTypes.DINT.ToString(), BuildType.DINT, VariableTypes.UDINT.ToString(), VariableTypes.DWORD.ToString(),
                                      VariableTypes.LINT.ToString(), VariableTypes.ULINT.ToString(), VariableTypes.LWORD.ToString(),
                                      VariableTypes.REAL.ToString(), BuildType.Float, VariableTypes.LREAL.ToString(), "Enum"}; 
            }
        }
        #endregion

        #region Define matching table

        /// <summary>
        /// Only same type allow
        /// </summary>
        public static IList<string> OnlySamePropertyTypeAllowed = new string[] { BuildType .Brush, BuildType.Color, BuildType.UDT_Struct};

        /// <summary>
        /// The accept matching table. Source type might be accepted by down stream
        /// 
        /// </summary>
        public static HashSet<KeyValuePair<string, IEnumerable<string>>> AcceptMatchingTable = new HashSet<KeyValuePair<string, IEnumerable<string>>>()
        {
            new KeyValuePair<string, IEnumerable<string>>(VariableTypes.BOOL.ToString() , BOOLAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(BuildType.Bool, BOOLAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.BoolProperty, BOOLAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(BuildType.Bool, BOOLAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.SINT.ToString() , SINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.BYTE.ToString(), USINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.USINT.ToString(), USINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.INT.ToString() , INTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Int , INTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.IntProperty, INTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Int, INTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.UINT.ToString(), UINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.WORD.ToString(), UINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.DINT.ToString(), DINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.UDINT.ToString(), UDINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.DWORD.ToString(), UDINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.LINT.ToString(), LINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.LWORD.ToString(), ULINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.ULINT.ToString(), ULINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.REAL.ToString(), REALAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Float, REALAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.LREAL.ToString(), LREALAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.TIME.ToString(), DINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Time , DINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.TIME_OF_DAY.ToString(), TIMEOFDAYAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.TimeOfDay, TIMEOFDAYAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.DATE.ToString(), DATEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Date, DATEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.DATE_AND_TIME.ToString() , DATEANDTIMEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.DateAndTime, DATEANDTIMEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.SINT, SINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.USINT, USINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.BYTE , USINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.INT, INTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.UINT, UINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.WORD, UINTAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(BuildType.DINT, DINTAcceptSourceTable)


        };

        /// <summary>
        /// The generic matching table.
        /// 
        /// </summary>
        public static HashSet<KeyValuePair<string, IEnumerable<string>>> GenericMatchingTable = new HashSet<KeyValuePair<string, IEnumerable<string>>>()
        {
            new KeyValuePair<string, IEnumerable<string>>( VariableTypes.BOOL.ToString() , NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Bool , NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.BoolProperty, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Bool, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.SINT.ToString() , NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.BYTE.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.USINT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.INT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Int, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.IntProperty, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Int, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.UINT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.WORD.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.DINT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.UDINT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.DWORD.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.LINT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.LWORD.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.ULINT.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.REAL.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Float, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.LREAL.ToString(), NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.TIME.ToString(), TimeAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Time , TimeAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.TIME_OF_DAY.ToString(), ConstantTIMEOFDAYAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.TimeOfDay, ConstantTIMEOFDAYAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.DATE.ToString(), ConstantDATEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.Date, ConstantDATEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(  VariableTypes.DATE_AND_TIME.ToString(), ConstantDATEANDTIMEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.DateAndTime, ConstantDATEANDTIMEAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.SINT, NumericAcceptSourceTable ),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.USINT, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.BYTE, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.INT , NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.UINT, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.WORD ,NumericAcceptSourceTable ),
            new KeyValuePair<string, IEnumerable<string>>( BuildType.DINT , NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>( "Enum" , NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(BuildType.Long, NumericAcceptSourceTable),
            new KeyValuePair<string, IEnumerable<string>>(BuildType.Double, NumericAcceptSourceTable)
            
        };
        #endregion
        #region Helper
        /// <summary>
        /// Returns true when the name is in the LREAL chain: LREAL, REAL, Float or any BOOL name.
        /// For example, "BOOL" gives true here but false from IsFloatType.
        /// </summary>
        public static bool IsFloatMatched(string propertyType)
        {
            // BuildType.Double is not in this chain, so it matches only if its string equals one
            // of the listed names.
            return LREALAcceptSourceTable.Contains(propertyType);
        }
        /// <summary>
        /// Tests a narrower set than IsFloatMatched: only the four floating-point names, with
        /// Double included and BOOL excluded.
        /// </summary>
        public static bool IsFloatType(string propertyType)
        {
            return FLOATAcceptSourceTable.Contains(propertyType);
        }

        /// <summary>
        /// In the shown code only IsFloatType reads this list. Like the others, it builds a new
        /// four-element array on every call.
        /// </summary>
        static IEnumerable<string> FLOATAcceptSourceTable
        {
            get { return new string[] { VariableTypes.LREAL.ToString(), VariableTypes.REAL.ToString(), BuildType.Float, BuildType.Double }; }
        }
        #endregion
    }

}
