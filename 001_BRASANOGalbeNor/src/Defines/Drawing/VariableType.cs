/*
 * Lists variable data types as uint flags, one power of two per elementary type, so several types
 * can be combined into one mask and tested with bitwise AND.
 */
namespace BRASANO.GalbeNor.Defines.Drawing
{
    public enum VariableType : uint
    {
        VariableType_Bit = 0x00000001,      // 2^0
        VariableType_SInt = 0x00000002,     // 2^1
        VariableType_USInt = 0x00000004,    // 2^2
        /// <summary>
        /// BYTE repeats the value of USInt, as WORD, DWORD, LWORD, TOD and DT repeat theirs;
        /// Enum.ToString on such a value may return either name.
        /// </summary>
        VariableType_BYTE = 0x00000004,     // 2^2

        VariableType_Int = 0x00000008,      // 2^3
        VariableType_UInt = 0x00000010,     // 2^4
        VariableType_WORD = 0x00000010,     // 2^4
        
        VariableType_DInt = 0x00000020,     // 2^5
        VariableType_UDInt = 0x00000040,    // 2^6
        VariableType_DWORD = 0x00000040,    // 2^6
        
        VariableType_LInt = 0x00000080,     // 2^7
        VariableType_ULInt = 0x00000100,    // 2^8
        VariableType_LWORD = 0x00000100,    // 2^8
        
        VariableType_Real = 0x00000200,     // 2^9
        VariableType_LReal = 0x00000400,    // 2^10
        
        VariableType_String = 0x00000800,   // 2^11
        VariableType_WString = 0x00001000,  // 2^12

        VariableType_TIME = 0x00002000,             // 2^13
        VariableType_DATE = 0x00004000,             // 2^14
        VariableType_TIME_OF_DAY = 0x00008000,      // 2^15
        VariableType_TOD = 0x00008000,              // 2^15
        VariableType_DATE_AND_TIME = 0x00010000,    // 2^16
        VariableType_DT = 0x00010000,               // 2^16

        /// <summary>
        /// ARRAY and STRUCT are 0x80000000 plus 1 and 2, so a mask test against 0x80000000 is true
        /// for all three.
        /// </summary>
        VariableType_USERDATATYPE = 0x80000000,     // 2^31
        VariableType_ARRAY = 0x80000001,            // 2^31+1
        VariableType_STRUCT = 0x80000002,           // 2^31+2
    }
}
