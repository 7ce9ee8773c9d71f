/*
 * Holds the static lookup tables that BindingMapper uses to relate standard data type names to
 * property types, to a set of numeric types and to converters for display controls. No methods
 * appear here, and every table is filled by a field initializer when the type is first used. The
 * converter tables use keys made by joining a data type name with a control name, such as
 * StandardDataTypes.Type_Real + "Label", and map each key to a converter name paired with an
 * ErrorLevels value. Static initializers run in the order the fields appear in this file, so the
 * string fields are set before propertyTypeMapper reads them.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Binding
{
    public static partial class BindingMapper
    {
        /// <summary>
        /// Starts empty, and because it is static, every caller shares this one list; none of the
        /// initializers in this file adds to it.
        /// </summary>
        private static IList<string> _castTypes = new List<string>();

        // Type strTypes
        private static string strBool = StandardDataTypes.Type_Bool;
        /// <summary>
        /// Used as the propertyTypeMapper value for both the Sint key and the Int key, so both
        /// types resolve to the same target string.
        /// </summary>
        private static string strSint = StandardDataTypes.Type_Sint;
        /// <summary>
        /// Despite its name, this is not the target for the Int key; propertyTypeMapper uses it as
        /// the value for the Dint, Udint, Word and Dword keys.
        /// </summary>
        private static string strInt = StandardDataTypes.Type_Int;
        // Vorzeichenlos
        private static string strUsint = StandardDataTypes.Type_Usint;
        private static string strUint = StandardDataTypes.Type_Uint;
        private static string strByte = StandardDataTypes.Type_Byte;

        private static string strDint = StandardDataTypes.Type_Dint;
        /// <summary>
        /// Real is the only 32-bit type that propertyTypeMapper maps to itself, and the mapper
        /// reads the StandardDataTypes constant directly rather than this field.
        /// </summary>
        private static string strReal = StandardDataTypes.Type_Real;
        // Vorzeichenlos
        private static string strUdint = StandardDataTypes.Type_Udint;
        private static string strWord = StandardDataTypes.Type_Word;
        private static string strDword = StandardDataTypes.Type_Dword;

        // 64 Bit
        private static string strLint = StandardDataTypes.Type_Lint;
        /// <summary>
        /// The target value for all four 64-bit keys (Lint, Lreal, Ulint and Lword), so the integer
        /// and floating 64-bit types look up to the same string.
        /// </summary>
        private static string strLreal = StandardDataTypes.Type_Lreal;
        // Vorzeichenlos
        private static string strUlint = StandardDataTypes.Type_Ulint;
        private static string strLword = StandardDataTypes.Type_Lword;

        /// <summary>
        /// In propertyTypeMapper, String and Wstring map to the separate Type_String_Xob and
        /// Type_Wstring_Xob constants rather than to these fields.
        /// </summary>
        private static string strString = StandardDataTypes.Type_String;
        private static string strWstring = StandardDataTypes.Type_Wstring;

        private static string strTime = StandardDataTypes.Type_Time;
        /// <summary>
        /// Time of day, date, and date-and-time map to their *_String counterparts in
        /// propertyTypeMapper, while Time maps to itself.
        /// </summary>
        private static string strTimeOfDay = StandardDataTypes.Type_Time_of_day;
        private static string strDate = StandardDataTypes.Type_Date;
        private static string strDateAndTime = StandardDataTypes.Type_Date_and_time;

        /// <summary>
        /// Bool maps to this literal rather than to a StandardDataTypes name, so a lookup returns a
        /// trigger name for Bool and a data type name for every other key.
        /// </summary>
        private static string strClickTrigger = "ClickTrigger";

        private static string strNumeric = "#Numeric#"; // Integrity: #..# not die von Anwender gewählte Variable

        /// <summary>
        /// Collapses many source types onto fewer targets. For example,
        /// propertyTypeMapper[Type_Word] yields the value of Type_Int, and
        /// propertyTypeMapper[Type_Ulint] yields Type_Lreal. The indexer throws
        /// KeyNotFoundException for a name that is not listed, so callers must either check first
        /// or use TryGetValue. Two constants with the same string would make the collection
        /// initializer's Add throw, and the type would then fail to initialize.
        /// </summary>
        private static Dictionary<string, string> propertyTypeMapper = new Dictionary<string, string>()
        {
            // 8 Bit
            { StandardDataTypes.Type_Bool, strClickTrigger}, // Bool
            { StandardDataTypes.Type_Sint, strSint}, // Signed Byte 8Bit
            { StandardDataTypes.Type_Int, strSint}, // SInt
            { StandardDataTypes.Type_Usint, strUsint}, // USInt - Unsigned
            { StandardDataTypes.Type_Uint, strUsint}, // USInt - Unsigned
            { StandardDataTypes.Type_Byte, strUsint}, // Byte 8Bit - Unsigned Byte

            // 32 Bit
            { StandardDataTypes.Type_Dint, strInt}, // Int
            { StandardDataTypes.Type_Real, StandardDataTypes.Type_Real}, // Real, Float
            { StandardDataTypes.Type_Udint, strInt}, // UDInt
            { StandardDataTypes.Type_Word, strInt}, // Word
            { StandardDataTypes.Type_Dword, strInt}, // DWord

            // 64 Bit
            { StandardDataTypes.Type_Lint, strLreal}, // LInt
            { StandardDataTypes.Type_Lreal, strLreal}, // LReal, Double
            { StandardDataTypes.Type_Ulint, strLreal}, // ULInt
            { StandardDataTypes.Type_Lword, strLreal}, // LWord
            
            // Sonstige
            { StandardDataTypes.Type_String, StandardDataTypes.Type_String_Xob},
            { StandardDataTypes.Type_Wstring, StandardDataTypes.Type_Wstring_Xob},

            { StandardDataTypes.Type_Time, StandardDataTypes.Type_Time},
            { StandardDataTypes.Type_Time_of_day, StandardDataTypes.Type_Time_of_day_String},
            { StandardDataTypes.Type_Date, StandardDataTypes.Type_Date_String},
            { StandardDataTypes.Type_Date_and_time, StandardDataTypes.Type_Date_and_time_String},
        };

        /// <summary>
        /// Only the keys carry meaning here, because every value is the same. The keys cover the
        /// integer and floating types across the 8, 32 and 64-bit groups, while Bool, String,
        /// Wstring and the time and date types are left out. A key check against this dictionary
        /// therefore tells a numeric type from the rest, and Lint sits with the floating types at
        /// the top rather than in the 64-bit group.
        /// </summary>
        private static Dictionary<string, string> numericTypeDictionary = new Dictionary<string, string>()
        {
            { StandardDataTypes.Type_Lreal, ""},
            { StandardDataTypes.Type_Real, ""},
            { StandardDataTypes.Type_Lint, ""},
            // 8Bit
            { StandardDataTypes.Type_Sint, ""},
            { StandardDataTypes.Type_Int, ""},
            { StandardDataTypes.Type_Usint, ""},
            { StandardDataTypes.Type_Uint, ""},
            { StandardDataTypes.Type_Byte, ""},

            // 32 Bit
            { StandardDataTypes.Type_Dint, ""},
            { StandardDataTypes.Type_Udint, ""},
            { StandardDataTypes.Type_Word, ""},
            { StandardDataTypes.Type_Dword, ""},

            // 64 Bit
            { StandardDataTypes.Type_Ulint, ""},
            { StandardDataTypes.Type_Lword, ""},


        };

        //Type = display-controls+converter
        // converter mapping
        private static Dictionary<string, Dictionary<string, ErrorLevels>> converterBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>()
        {
            { StandardDataTypes.Type_Lreal+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success}, } },
            { StandardDataTypes.Type_Lreal+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success}, } },
            { StandardDataTypes.Type_Real+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success}, } },
            { StandardDataTypes.Type_Real+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success}, } },

            { StandardDataTypes.Type_Lint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Lint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            
            // 8 Bit
            { StandardDataTypes.Type_Sint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Sint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Int+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Int+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Usint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Usint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Uint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Uint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Byte+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Byte+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },

            // 32
            { StandardDataTypes.Type_Dint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Dint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Udint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Udint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },

            // 64
            { StandardDataTypes.Type_Ulint+"Label", new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            { StandardDataTypes.Type_Ulint+Constants.NumericUpDown_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success} ,} },
            
            {StandardDataTypes.Type_Bool+Constants.TwoStateBulb_Std, new Dictionary<string, ErrorLevels> { { "boolToTwoColors", ErrorLevels.Success}, } },
        };

        //TypeMap = AssignViaChooser+ConverterViaChooser
        private static Dictionary<string, Dictionary<string, ErrorLevels>> rangeConverterBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>()
        {
             { StandardDataTypes.Type_Lreal+Constants.HorizontalSlider_Std, new Dictionary<string, ErrorLevels> { { "valueTimes10.0Set", ErrorLevels.Success}, } },
        };

        //converter binding mapping
        private static Dictionary<string, Dictionary<string, ErrorLevels>> oneWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>()
            {
            };

        // standard 2-mapping
        private static Dictionary<string, Dictionary<string, ErrorLevels>> twoWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>()
            {
            };

        // standard 1-mapping
        private static Dictionary<string, Dictionary<string, ErrorLevels>> genericOneWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>()
        {
        };

        /// <summary>
        /// Like the other one-way and two-way maps above it, this dictionary is created with no
        /// entries. Any key lookup against it finds nothing unless entries are added after type
        /// initialization. It has the same value shape as converterBindingMap, where the Label and
        /// NumericUpDown_Std keys for numeric types map to "valueTimes10.0Set" and Bool +
        /// TwoStateBulb_Std maps to "boolToTwoColors". In rangeConverterBindingMap, the only key is
        /// Lreal joined with HorizontalSlider_Std.
        /// </summary>
        private static Dictionary<string, Dictionary<string, ErrorLevels>> genericTwoWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>()
        {
        };
    }
}
