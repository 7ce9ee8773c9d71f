/*
 * Builds, once, the first time the class is touched, the tables that decide whether two variable
 * types may be bound, and whether that pairing counts as Success or Error. The str fields are
 * filled first, because every table key is one of them. Five nested maps follow: one-way, two-way,
 * generic one-way, generic two-way and range-converter, each keyed by one type name and then
 * another. After them come a property-name map, a type-to-group map, converterBindingMap and a
 * short cast list. A pair that is not listed has no entry at all, which is not the same as an
 * Error entry.
 */
using Bellero.DomainLayer.Interface;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.Binding
{
    /// <summary>
    /// Class contains the mapping tables to support Binding Engine.
    /// </summary>
    public static partial class BindingMapper
    {
        /// <summary>
        /// Static intializing
        /// </summary>
        static BindingMapper()
        {
            // Each enum-derived field holds the member's name as returned by ToString, here
            // "BOOL". Every assignment must come before the first map initializer that reads it.
            // An unassigned field is still null, Dictionary.Add rejects a null key with
            // ArgumentNullException, and the class would then fail with a
            // TypeInitializationException. BOOL is the strictest type for two-way and converter
            // use. The two-way and range-converter BOOL rows allow only BOOL itself, and
            // converterBindingMap marks BOOL Error both as a row and as a column. Every BOOL row
            // that lists CLICKTRIGGER marks it Error.
            strBool = VariableTypes.BOOL.ToString();
            // In the one-way map, BYTE has its own row and is also an inner key of the NUMERIC
            // row. Its own row allows only BYTE and CLICKTRIGGER. No other one-way numeric or time
            // row has a BYTE entry, so oneWayBindingMap[strBool][strByte] is absent. The generic
            // maps are broader: their BYTE rows allow all fifteen numeric names, BOOL included,
            // and every numeric row there lists BYTE as Success. BYTE is one of the seven names in
            // _castTypes.
            strByte = VariableTypes.BYTE.ToString();
            // This value is a literal rather than a VariableTypes name, so it keeps its spelling
            // whatever the enum holds. CLICKTRIGGER is never an outer key in any map; it only
            // appears as an inner key. It is Success in the integer, bit-string, REAL, LREAL and
            // NUMERIC rows, and Error in the BOOL, TIME, TIME_OF_DAY, DATE and DATE_AND_TIME rows.
            // For example, oneWayBindingMap[strSint][strClickTrigger] is Success, while
            // [strTime][strClickTrigger] is Error. It has no entry in converterBindingMap or
            // numericTypeDictionary.
            strClickTrigger = "CLICKTRIGGER";
            // DATE rows allow only DATE itself in all four binding maps, and mark STRING, WSTRING
            // and CLICKTRIGGER as Error. Besides DATE's own row, DATE is reached only from the INT
            // rows of those maps and from the BOOL rows of the one-way and generic maps. In the
            // range-converter map, DATE is Success under both the DATE_AND_TIME row and the
            // NUMERIC row. In converterBindingMap, every row except BOOL and STRING accepts it.
            // numericTypeDictionary folds DATE into the NUMERIC group.
            strDate = VariableTypes.DATE.ToString();
            // ToString keeps the underscores, so this key is "DATE_AND_TIME". In the four binding
            // maps its row allows only itself. It is one of only two type names, with BOOL, that
            // get their own row in rangeConverterBindingMap. There it accepts TIME_OF_DAY, DATE
            // and itself, and rejects everything else, TIME included. So
            // rangeConverterBindingMap[strDateAndTime][strDate] is Success, while
            // [strDateAndTime][strTime] is Error.
            strDateAndTime = VariableTypes.DATE_AND_TIME.ToString();
            // One-way, DINT reaches DINT, LINT and TIME. Two-way, it reaches DINT and TIME. The
            // generic rows allow all fifteen numeric names plus TIME. DINT is Success in every
            // TIME row of the four binding maps, so TIME and DINT can be bound in both directions.
            // It appears in the one-way SINT and INT rows but not in their two-way rows. For
            // example, twoWayBindingMap[strSint] has no DINT entry, while
            // oneWayBindingMap[strSint][strDint] is Success.
            strDint = VariableTypes.DINT.ToString();
            // DWORD rows in the one-way and two-way maps allow only DWORD and CLICKTRIGGER. In the
            // one-way map, DWORD is reachable from the NUMERIC row but not from BOOL or any other
            // numeric row. The generic maps widen the DWORD row to all fifteen numeric names, and
            // list DWORD as Success in every numeric row. DWORD is not in _castTypes.
            strDword = VariableTypes.DWORD.ToString();
            // One-way, INT reaches INT, DINT, LINT, TIME, DATE, DATE_AND_TIME and TIME_OF_DAY. The
            // two-way row drops DINT and LINT but keeps the four time names. In the two-way map,
            // INT is the only row besides each date or time type's own row that reaches DATE,
            // TIME_OF_DAY or DATE_AND_TIME. So twoWayBindingMap[strInt][strDate] is Success, while
            // twoWayBindingMap[strDint] has no DATE entry. The generic INT rows add all fifteen
            // numeric names to those four time names.
            strInt = VariableTypes.INT.ToString();
            // LINT is the end of the one-way SINT, INT, DINT chain: its own one-way row allows
            // only LINT, but the BOOL, SINT, INT, DINT, TIME and NUMERIC one-way rows all accept
            // it. The generic LINT row lists all fifteen numeric names but no TIME, unlike the
            // SINT, INT and DINT rows. LINT appears in the one-way and generic one-way TIME rows
            // but not in the two-way TIME rows. That TIME row is the only pair in which the two
            // generic maps differ.
            strLint = VariableTypes.LINT.ToString();
            // One-way, the LREAL row allows only LREAL, and the BOOL, REAL and NUMERIC rows accept
            // it. The two-way row allows only itself, and the generic rows allow all fifteen
            // numeric names. propertyTypeMapper sends every DOUBLE-style property name to this
            // value, so a double property resolves to a name that keys rows in the one-way,
            // two-way, generic and converter maps. LREAL has no row of its own in
            // rangeConverterBindingMap, but numericTypeDictionary maps it to NUMERIC, which does
            // have one.
            strLreal = VariableTypes.LREAL.ToString();
            // The one-way LWORD row allows only LWORD and CLICKTRIGGER. It is reached from the
            // BOOL, USINT, UINT, UDINT and NUMERIC one-way rows, making it the end of the USINT,
            // UINT, UDINT chain. The SINT, INT and DINT rows never list it in the one-way map.
            // Two-way it matches only itself, while the generic rows accept all fifteen numeric
            // names. LWORD is not in _castTypes.
            strLword = VariableTypes.LWORD.ToString();
            // This is a literal group name, not a VariableTypes member. It is an outer key in five
            // maps but never an inner key. In rangeConverterBindingMap it is written out as
            // "NUMERIC", which equals this value, so lookups by strNumeric still find that row.
            // The NUMERIC rows differ from map to map. The one-way row lists fourteen numeric
            // names and leaves out BOOL. The generic rows include BOOL. The two-way row is
            // numericStringDictionary. The range-converter row rejects BOOL but accepts the four
            // time names.
            strNumeric = "NUMERIC";
            // One-way, REAL reaches REAL and LREAL, the only floating-point step in that map.
            // Two-way it matches only itself. The generic rows accept all fifteen numeric names.
            // In converterBindingMap, REAL follows the general rule there: Success unless the
            // other side is BOOL or STRING. numericTypeDictionary places it in the NUMERIC group.
            strReal = VariableTypes.REAL.ToString();
            // One-way, SINT reaches SINT, INT, DINT, LINT and TIME, the start of the signed chain.
            // Two-way it matches only itself. The generic SINT rows accept all fifteen numeric
            // names plus TIME. The USINT rows in those maps have no TIME entry, so
            // genericOneWayBindingMap[strSint][strTime] is Success, while [strUsint][strTime] is
            // absent. SINT is the first name in _castTypes.
            strSint = VariableTypes.SINT.ToString();
            // The STRING row in five maps is the same stringDictionary instance, so a change made
            // through one map shows in all five. Every inline row of those maps lists STRING as
            // Error. converterBindingMap has its own STRING row with Error for every name, itself
            // included, and every other row there marks STRING Error too. numericTypeDictionary
            // maps STRING to itself rather than to NUMERIC.
            strString = VariableTypes.STRING.ToString();
            // One-way and generic one-way TIME rows accept DINT, LINT and TIME. The two-way and
            // generic two-way rows accept only DINT and TIME. Every TIME row marks CLICKTRIGGER
            // Error. TIME is reached from the BOOL, SINT, INT and DINT one-way rows, but two-way
            // only from INT and DINT. In rangeConverterBindingMap, TIME is Success under NUMERIC
            // but Error under DATE_AND_TIME. In converterBindingMap, the TIME row accepts
            // everything except BOOL and STRING.
            strTime = VariableTypes.TIME.ToString();
            // TIME_OF_DAY rows allow only TIME_OF_DAY itself in the four binding maps. Besides its
            // own row, it is reached only from the INT rows and from the one-way and generic BOOL
            // rows. In the range-converter map it is Success under both DATE_AND_TIME and NUMERIC.
            // numericTypeDictionary folds it into NUMERIC, so a group lookup for TIME_OF_DAY lands
            // on the NUMERIC row rather than on the DATE_AND_TIME row.
            strTimeOfDay = VariableTypes.TIME_OF_DAY.ToString();
            // One-way, UDINT reaches UDINT and LWORD, and it is reached from the BOOL, USINT, UINT
            // and NUMERIC rows. The SINT, INT and DINT one-way rows have no UDINT entry, so the
            // signed and unsigned chains only meet through BOOL and NUMERIC. Two-way, UDINT
            // matches only itself. The generic rows accept all fifteen numeric names. UDINT is not
            // in _castTypes.
            strUdint = VariableTypes.UDINT.ToString();
            // One-way, UINT reaches UINT, UDINT and LWORD, and it is reached from the BOOL, USINT
            // and NUMERIC rows. The INT row does not list UINT, so
            // oneWayBindingMap[strInt][strUint] is absent while
            // genericOneWayBindingMap[strInt][strUint] is Success. Two-way, UINT matches only
            // itself. The generic rows accept all fifteen numeric names. UINT is in _castTypes.
            strUint = VariableTypes.UINT.ToString();
            // The one-way ULINT row allows only ULINT and CLICKTRIGGER. In the one-way map, only
            // the BOOL and NUMERIC rows accept ULINT; no unsigned chain leads to it. Two-way it
            // matches only itself, and the generic rows accept all fifteen numeric names. ULINT is
            // not in _castTypes. numericTypeDictionary maps it to NUMERIC.
            strUlint = VariableTypes.ULINT.ToString();
            // One-way, USINT reaches USINT, UDINT, LWORD and UINT, the start of the unsigned
            // chain. The BOOL and NUMERIC rows accept it. Two-way it matches only itself. The
            // generic USINT rows accept all fifteen numeric names but, unlike the SINT rows, list
            // no TIME entry. USINT is the second name in _castTypes.
            strUsint = VariableTypes.USINT.ToString();
            // The one-way WORD row allows only WORD and CLICKTRIGGER. In that map, only the
            // NUMERIC row accepts WORD; the BOOL row has no WORD entry. Two-way, WORD matches only
            // itself. The generic maps list WORD as Success in every numeric row, BOOL included.
            // WORD is in _castTypes. In converterBindingMap, WORD follows the rule there that only
            // BOOL and STRING are rejected.
            strWord = VariableTypes.WORD.ToString();
            // The WSTRING row in the four binding maps is the same wstringDictionary instance, and
            // every inline row there marks WSTRING Error. WSTRING has no row or column in
            // converterBindingMap or rangeConverterBindingMap. numericTypeDictionary maps it to
            // STRING, so a group lookup for WSTRING reaches the STRING rows, which all share
            // stringDictionary. This is the last name assignment, and it has to come before the
            // maps are built.
            strWstring = VariableTypes.WSTRING.ToString();


            //One Way Binding

            Dictionary<string, ErrorLevels> stringDictionary = GetStringDictionary();
            // This dictionary is fetched once and held in a local. The same instance is then
            // placed under the WSTRING key of the one-way, two-way, generic one-way and generic
            // two-way maps. Because the outer maps store the reference and make no copy, any
            // change made through one map's WSTRING row is seen through the other three. Neither
            // rangeConverterBindingMap nor converterBindingMap uses it.
            Dictionary<string, ErrorLevels> wstringDictionary = GetWStringDictionary();
            // Unlike the string dictionaries, this one is used only once: as the NUMERIC row of
            // twoWayBindingMap. The one-way, generic and range-converter maps each build their
            // NUMERIC row inline. As a result, the pairs allowed for a two-way NUMERIC binding
            // come from GetNumericStringDictionary, while every other NUMERIC row is spelled out
            // below.
            Dictionary<string, ErrorLevels> numericStringDictionary = GetNumericStringDictionary();

            // This map has twenty-two outer keys, and CLICKTRIGGER is not one of them. Every
            // inline row except NUMERIC lists its own type as Success. The rows are
            // one-directional: oneWayBindingMap[strSint][strInt] is Success, but the INT row has
            // no SINT entry. Signed rows follow SINT, INT, DINT, LINT; unsigned rows follow USINT,
            // UINT, UDINT, LWORD; REAL reaches LREAL. Collection initializers call Add, so a
            // repeated key, inner or outer, throws ArgumentException and the type fails to
            // initialize.
            oneWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>> {
                {strBool, new Dictionary<string, ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strTimeOfDay, ErrorLevels.Success},
                    {strDate, ErrorLevels.Success},
                    {strDateAndTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strSint, new Dictionary<string, ErrorLevels>
                    {
                        {strSint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger,ErrorLevels.Success }
                    }
                },
                {strUsint, new Dictionary<string, ErrorLevels>
                    {
                        {strUsint, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strUdint, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strInt, new Dictionary<string, ErrorLevels>
                    {
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strDate, ErrorLevels.Success},
                        {strDateAndTime, ErrorLevels.Success},
                        {strTimeOfDay, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUint, new Dictionary<string, ErrorLevels>
                    {
                        {strUint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strDint, new Dictionary<string, ErrorLevels>
                    {
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUdint, new Dictionary<string, ErrorLevels>
                    {
                        {strUdint, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strLint, new Dictionary<string, ErrorLevels>
                    {
                        {strLint, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strLword, new Dictionary<string, ErrorLevels>
                    {
                        {strLword, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strReal, new Dictionary<string, ErrorLevels>
                    {
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strLreal, new Dictionary<string, ErrorLevels>
                    {
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strTime, new Dictionary<string, ErrorLevels>
                    {
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strTimeOfDay, new Dictionary<string, ErrorLevels>
                    {
                        {strTimeOfDay, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strDate, new Dictionary<string, ErrorLevels>
                    {
                        {strDate, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strDateAndTime, new Dictionary<string, ErrorLevels>
                    {
                        {strDateAndTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strString, stringDictionary},
                {strNumeric,new Dictionary<string, ErrorLevels>
					{
						{strSint,ErrorLevels.Success},
						{strUsint,ErrorLevels.Success},
						{strByte,ErrorLevels.Success },
						{strInt,ErrorLevels.Success },
						{strDword, ErrorLevels.Success },
						{strUlint, ErrorLevels.Success },
						{strDint, ErrorLevels.Success },
						{strReal, ErrorLevels.Success },
						{strUdint, ErrorLevels.Success},
						{strLint, ErrorLevels.Success},
						{strWord, ErrorLevels.Success},
						{strLword, ErrorLevels.Success},
						{strUint, ErrorLevels.Success},
						{strLreal, ErrorLevels.Success },
						{strString,ErrorLevels.Error},
						{strWstring,ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strByte, new Dictionary<string, ErrorLevels>
                    {
                        {strByte, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strWord, new Dictionary<string, ErrorLevels>
                    {
                        {strWord, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strDword, new Dictionary<string, ErrorLevels>
                    {
                        {strDword, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUlint, new Dictionary<string, ErrorLevels>
                    {
                        {strUlint, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strWstring, wstringDictionary }
            };

            //Two way binding

            twoWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>
            {
                {strBool,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strSint,new Dictionary<string,ErrorLevels>{
                    {strSint, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strUsint,new Dictionary<string,ErrorLevels>{
                    {strUsint, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strInt,new Dictionary<string,ErrorLevels>{
                    {strInt, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strDate, ErrorLevels.Success},
                    {strDateAndTime, ErrorLevels.Success},
                    {strTimeOfDay, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strUint,new Dictionary<string,ErrorLevels>{
                    {strUint, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strDint,new Dictionary<string,ErrorLevels>{
                    {strDint, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strUdint,new Dictionary<string,ErrorLevels>{
                    {strUdint, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strLint,new Dictionary<string,ErrorLevels>{
                    {strLint, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strLword,new Dictionary<string,ErrorLevels>{
                    {strLword, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strReal,new Dictionary<string,ErrorLevels>{
                    {strReal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strLreal,new Dictionary<string,ErrorLevels>{
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strTime,new Dictionary<string,ErrorLevels>{
                    {strDint, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strTimeOfDay,new Dictionary<string,ErrorLevels>{
                    {strTimeOfDay, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strDate,new Dictionary<string,ErrorLevels>{
                    {strDate, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strDateAndTime,new Dictionary<string,ErrorLevels>{
                    { strDateAndTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strString, stringDictionary},
                {strNumeric,numericStringDictionary },
                {strByte,new Dictionary<string,ErrorLevels>{
                    {strByte, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strWord,new Dictionary<string,ErrorLevels>{
                    {strWord, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strDword,new Dictionary<string,ErrorLevels>{
                    {strDword, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strUlint,new Dictionary<string,ErrorLevels>{
                    {strUlint, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Success}
                }
                },
                {strWstring, wstringDictionary }
              };

            //Generic One Way Binding

            genericOneWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>> {
                {strBool, new Dictionary<string, ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strTimeOfDay, ErrorLevels.Success},
                    {strDate, ErrorLevels.Success},
                    {strDateAndTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strSint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUsint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strInt, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strDate, ErrorLevels.Success},
                        {strDateAndTime, ErrorLevels.Success},
                        {strTimeOfDay, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strDint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUdint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strLint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strLword, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strReal, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strLreal, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strTime, new Dictionary<string, ErrorLevels>
                    {
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strTimeOfDay, new Dictionary<string, ErrorLevels>
                    {
                        {strTimeOfDay, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strDate, new Dictionary<string, ErrorLevels>
                    {
                        {strDate, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strDateAndTime, new Dictionary<string, ErrorLevels>
                    {
                        {strDateAndTime, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strString, stringDictionary},
                {strNumeric,new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strByte, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strWord, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strDword, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strUlint, new Dictionary<string, ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Success},
                        {strUsint, ErrorLevels.Success},
                        {strInt, ErrorLevels.Success},
                        {strDint, ErrorLevels.Success},
                        {strLint, ErrorLevels.Success},
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success},
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success},
                        {strByte, ErrorLevels.Success},
                        {strReal, ErrorLevels.Success},
                        {strLreal, ErrorLevels.Success},
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Success}
                    }
                },
                {strWstring, wstringDictionary }
            };


            //Generic Two way binding

            genericTwoWayBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>
            {
                {strBool,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strTimeOfDay, ErrorLevels.Success},
                    {strDate, ErrorLevels.Success},
                    {strDateAndTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Error }
                    }
                },
                {strSint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                 {strUsint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                    }
                },
                {strInt,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strDate, ErrorLevels.Success},
                    {strDateAndTime, ErrorLevels.Success},
                    {strTimeOfDay, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strUint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strDint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                 {strUdint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                    }
                },
                 {strLint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strLword,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWord, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strReal,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strLreal,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strTime,new Dictionary<string,ErrorLevels>{
                    {strDint, ErrorLevels.Success},
                    {strTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strTimeOfDay,new Dictionary<string,ErrorLevels>{
                    {strTimeOfDay, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strDate,new Dictionary<string,ErrorLevels>{
                    {strDate, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strDateAndTime,new Dictionary<string,ErrorLevels>{
                    { strDateAndTime, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger, ErrorLevels.Error}
                }
                },
                {strString, stringDictionary},
                {strNumeric,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strByte,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strWord,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strDword,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strUlint,new Dictionary<string,ErrorLevels>{
                    {strBool, ErrorLevels.Success},
                    {strSint, ErrorLevels.Success},
                    {strUsint, ErrorLevels.Success},
                    {strInt, ErrorLevels.Success},
                    {strDint, ErrorLevels.Success},
                    {strLint, ErrorLevels.Success},
                    {strUdint, ErrorLevels.Success},
                    {strUint, ErrorLevels.Success},
                    {strUlint, ErrorLevels.Success},
                    {strWord, ErrorLevels.Success},
                    {strLword, ErrorLevels.Success},
                    {strDword, ErrorLevels.Success},
                    {strByte, ErrorLevels.Success},
                    {strReal, ErrorLevels.Success},
                    {strLreal, ErrorLevels.Success},
                    {strString, ErrorLevels.Error},
                    {strWstring, ErrorLevels.Error},
                    {strClickTrigger,ErrorLevels.Success }
                }
                },
                {strWstring, wstringDictionary }

            };

            // Only four outer keys exist here: BOOL, DATE_AND_TIME, STRING and NUMERIC, so
            // rangeConverterBindingMap[strInt] is absent. numericTypeDictionary maps INT and the
            // other numeric and time names to "NUMERIC", which is a key here. For example,
            // numericTypeDictionary[strUdint] gives "NUMERIC", and
            // rangeConverterBindingMap["NUMERIC"][strTime] is Success. The BOOL row allows only
            // BOOL. The DATE_AND_TIME row allows the three date or time-of-day names. The NUMERIC
            // row rejects BOOL, STRING and WSTRING and accepts everything else it lists.
            rangeConverterBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>
            {
                {strBool,
                    new Dictionary<string,ErrorLevels>
                    {
                        {strBool, ErrorLevels.Success},
                        {strSint, ErrorLevels.Error},
                        {strUsint, ErrorLevels.Error},
                        {strInt, ErrorLevels.Error },
                        {strDint, ErrorLevels.Error },
                        {strLint, ErrorLevels.Error },
                        {strUdint, ErrorLevels.Error},
                        {strUint, ErrorLevels.Error},
                        {strUlint, ErrorLevels.Error },
                        {strWord, ErrorLevels.Error},
                        {strLword, ErrorLevels.Error},
                        {strDword, ErrorLevels.Error },
                        {strByte, ErrorLevels.Error },
                        {strReal, ErrorLevels.Error },
                        {strLreal, ErrorLevels.Error },
                        {strTime,ErrorLevels.Error},
                        {strTimeOfDay,ErrorLevels.Error},
                        {strDate,ErrorLevels.Error},
                        {strDateAndTime,ErrorLevels.Error},
                        {strString,ErrorLevels.Error},
                        {strWstring,ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strDateAndTime,
                    new Dictionary<string,ErrorLevels>
                    {
                        {strBool, ErrorLevels.Error},
                        {strSint, ErrorLevels.Error},
                        {strUsint, ErrorLevels.Error},
                        {strInt, ErrorLevels.Error },
                        {strDint, ErrorLevels.Error },
                        {strLint, ErrorLevels.Error },
                        {strUdint, ErrorLevels.Error},
                        {strUint, ErrorLevels.Error},
                        {strUlint, ErrorLevels.Error },
                        {strWord, ErrorLevels.Error},
                        {strLword, ErrorLevels.Error},
                        {strDword, ErrorLevels.Error },
                        {strByte, ErrorLevels.Error },
                        {strReal, ErrorLevels.Error },
                        {strLreal, ErrorLevels.Error },
                        {strTime,ErrorLevels.Error},
                        {strTimeOfDay,ErrorLevels.Success},
                        {strDate,ErrorLevels.Success},
                        {strDateAndTime,ErrorLevels.Success},
                        {strString,ErrorLevels.Error},
                        {strWstring,ErrorLevels.Error},
                        {strClickTrigger, ErrorLevels.Error}
                    }
                },
                {strString, stringDictionary},
                {
                 "NUMERIC",
                    new Dictionary<string, ErrorLevels>
                    {
                        {strBool,ErrorLevels.Error},
                        {strSint,ErrorLevels.Success},
                        {strUsint,ErrorLevels.Success},
                        {strInt,ErrorLevels.Success },
                        {strDint, ErrorLevels.Success },
                        {strLint, ErrorLevels.Success },
                        {strUdint, ErrorLevels.Success},
                        {strUint, ErrorLevels.Success},
                        {strUlint, ErrorLevels.Success },
                        {strReal, ErrorLevels.Success },
                        {strLreal, ErrorLevels.Success },
                        {strByte, ErrorLevels.Success },
                        {strWord, ErrorLevels.Success},
                        {strLword, ErrorLevels.Success},
                        {strDword, ErrorLevels.Success },
                        {strString, ErrorLevels.Error},
                        {strWstring, ErrorLevels.Error},
                        {strTime,ErrorLevels.Success},
                        {strTimeOfDay,ErrorLevels.Success},
                        {strDate,ErrorLevels.Success},
                        {strDateAndTime,ErrorLevels.Success},
                        {strClickTrigger,ErrorLevels.Success }
                    }
                }
            };
            // These are case-sensitive ordinal lookups by property name, keyed in uppercase, so
            // "IntValue" would not match "INTVALUE". The values are mixed. The DOUBLE entries give
            // strLreal, which is an outer key of the binding maps. The INT, STRING and BOOL
            // entries give lowercase "int", "string" and "bool", which do not equal "INT",
            // "STRING" or "BOOL" under the default comparer. For example, "DOUBLEPROPERTY" gives
            // "LREAL", which keys oneWayBindingMap, while "INTPROPERTY" gives "int", which keys
            // none of these maps.
            propertyTypeMapper = new Dictionary<string, string>
            {
                {"INTVALUE","int"},
                {"STRINGVALUE","string"},
                {"DOUBLEVALUE" ,strLreal },
                {"DOUBLE" , strLreal},
                {"BOOLVALUE" , "bool"},
                {"INTPROPERTY" , "int"},
                {"STRINGPROPERTY","string"},
                {"DOUBLEPROPERTY" , strLreal},
                {"BOOLPROPERTY" , "bool"}

            };
            // This map folds twenty-one type names into two groups. The fifteen numeric names and
            // the four time names go to strNumeric, while STRING and WSTRING go to strString.
            // CLICKTRIGGER and NUMERIC have no entry, so the indexer would throw
            // KeyNotFoundException for them, and TryGetValue returns false. BOOL is grouped as
            // NUMERIC even though the range-converter NUMERIC row marks BOOL Error and BOOL keeps
            // its own row there. WSTRING lands on STRING, whose rows share stringDictionary.
            numericTypeDictionary = new Dictionary<string, string>
            {
                {strBool,strNumeric},
                {strSint, strNumeric },
                {strUsint,strNumeric},
                {strByte, strNumeric },
                {strInt, strNumeric },
                {strUint, strNumeric },
                {strWord, strNumeric },
                {strDint,strNumeric },
                {strUdint, strNumeric },
                {strDword,strNumeric },
                {strLint,strNumeric },
                {strUlint, strNumeric },
                {strLword, strNumeric },
                {strReal, strNumeric },
                {strLreal, strNumeric },
                {strString, strString },
                {strWstring, strString},
                {strTime,strNumeric},
                {strDate,strNumeric},
                {strTimeOfDay,strNumeric},
                {strDateAndTime,strNumeric}
            };
            // This is a 20-by-20 grid over the fifteen numeric names, the four time names and
            // STRING. WSTRING, CLICKTRIGGER and NUMERIC appear nowhere in it. A pair is Success
            // exactly when neither name is BOOL or STRING, so the grid is symmetric: each ordinary
            // row has eighteen Success entries, while the BOOL and STRING rows are all Error. For
            // example, converterBindingMap[strUdint][strDate] is Success, while
            // converterBindingMap[strLreal][strBool] and converterBindingMap[strBool][strBool] are
            // Error.
            converterBindingMap = new Dictionary<string, Dictionary<string, ErrorLevels>>{
                    {strBool,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Error},
                            {strUsint,ErrorLevels.Error},
                            {strByte,ErrorLevels.Error },
                            {strInt,ErrorLevels.Error},
                            {strUint, ErrorLevels.Error},
                            {strWord, ErrorLevels.Error},
                            {strDint, ErrorLevels.Error},
                            {strUdint, ErrorLevels.Error},
                            {strDword, ErrorLevels.Error},
                            {strLint, ErrorLevels.Error},
                            {strUlint, ErrorLevels.Error},
                            {strLword, ErrorLevels.Error},
                            {strReal, ErrorLevels.Error},
                            {strLreal, ErrorLevels.Error},
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Error},
                            {strDate, ErrorLevels.Error},
                            {strTimeOfDay, ErrorLevels.Error},
                            {strDateAndTime, ErrorLevels.Error}
                        }
                    },
                    {strSint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint, ErrorLevels.Success},
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strUsint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strByte,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strInt,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strUint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strWord,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strDint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strUdint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strDword,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strLint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strUlint,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strLword,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strReal,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strLreal,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success},
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success},
                            {strLint, ErrorLevels.Success},
                            {strUlint, ErrorLevels.Success},
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success},
                            {strLreal, ErrorLevels.Success },
                            {strString, ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strString,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Error},
                            {strUsint,ErrorLevels.Error},
                            {strByte,ErrorLevels.Error },
                            {strInt,ErrorLevels.Error },
                            {strUint,ErrorLevels.Error },
                            {strWord, ErrorLevels.Error},
                            {strDint, ErrorLevels.Error },
                            {strUdint, ErrorLevels.Error},
                            {strDword, ErrorLevels.Error },
                            {strLint, ErrorLevels.Error },
                            {strUlint, ErrorLevels.Error },
                            {strLword, ErrorLevels.Error},
                            {strReal, ErrorLevels.Error },
                            {strLreal, ErrorLevels.Error },
                            {strString,ErrorLevels.Error},
                            {strTime, ErrorLevels.Error},
                            {strDate, ErrorLevels.Error},
                            {strTimeOfDay, ErrorLevels.Error},
                            {strDateAndTime, ErrorLevels.Error}
                        }
                    },
                    {strTime,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success },
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success },
                            {strLint, ErrorLevels.Success },
                            {strUlint, ErrorLevels.Success },
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success },
                            {strLreal, ErrorLevels.Success },
                            {strString,ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strDate,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success },
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success },
                            {strLint, ErrorLevels.Success },
                            {strUlint, ErrorLevels.Success },
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success },
                            {strLreal, ErrorLevels.Success },
                            {strString,ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strTimeOfDay,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success },
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success },
                            {strLint, ErrorLevels.Success },
                            {strUlint, ErrorLevels.Success },
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success },
                            {strLreal, ErrorLevels.Success },
                            {strString,ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    },
                    {strDateAndTime,
                        new Dictionary<string, ErrorLevels>
                        {
                            {strBool,ErrorLevels.Error},
                            {strSint,ErrorLevels.Success},
                            {strUsint,ErrorLevels.Success},
                            {strByte,ErrorLevels.Success },
                            {strInt,ErrorLevels.Success },
                            {strUint,ErrorLevels.Success },
                            {strWord, ErrorLevels.Success},
                            {strDint, ErrorLevels.Success },
                            {strUdint, ErrorLevels.Success},
                            {strDword, ErrorLevels.Success },
                            {strLint, ErrorLevels.Success },
                            {strUlint, ErrorLevels.Success },
                            {strLword, ErrorLevels.Success},
                            {strReal, ErrorLevels.Success },
                            {strLreal, ErrorLevels.Success },
                            {strString,ErrorLevels.Error},
                            {strTime, ErrorLevels.Success},
                            {strDate, ErrorLevels.Success},
                            {strTimeOfDay, ErrorLevels.Success},
                            {strDateAndTime, ErrorLevels.Success}
                        }
                    }
                };

            // These seven names are string literals rather than the str fields. They equal
            // strSint, strUsint, strByte, strInt, strUint, strWord and strDint only as long as the
            // enum members keep those spellings. BOOL, UDINT, DWORD, LINT, ULINT, LWORD, REAL and
            // LREAL are not in the list. List.Contains compares strings ordinally and
            // case-sensitively. Because this is the last step of the static constructor, and the
            // runtime blocks other threads until a static constructor finishes, callers never see
            // a partly built set of tables.
            _castTypes = new List<string>{ "SINT",
                                        "USINT",
                                        "BYTE",
                                        "INT",
                                        "UINT",
                                        "WORD",
                                        "DINT",};
        }
    }
}
