namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Variable data types. NONE is explicitly 0 so that a default value means no type. The rest
    /// follow in order from BOOL = 1 to DATE_AND_TIME = 21.
    /// </summary>
    public enum VariableTypes : int
    {
        NONE = 0,
        BOOL,
        SINT,
        USINT,
        BYTE,
        INT,
        UINT,
        WORD,
        DINT,
        UDINT,
        DWORD,
        LINT,
        ULINT,
        LWORD,
        REAL,
        LREAL,
        STRING,
        WSTRING,
        TIME,
        DATE,
        TIME_OF_DAY,
        DATE_AND_TIME,
        String,
        Array,
        Unknown,
        Undeclared,
        UDT,
        Block,
        FiFo,
        LiFo,
        RandomAccess,
        Frames,
        BCD,
        BCD4,
        BCDHi,
        BCDLo,
        COctetStr,
        COctetsH,
        COctetsH1L2,
        COctetsL,
        ClickTrigger,
        /// <summary>A variable whose values are the named states of an enumeration.</summary>
        Enumerated,
        /// <summary>An array whose elements are BOOL.</summary>
        ArrayBoolean,
        /// <summary>The type-list entry whose add shows the "adding variables" progress (the variable editor's add button).</summary>
        Variables,
        /// <summary>A 16-bit signed integer kept apart from INT (its own size in the runtime database).</summary>
        Short,
        /// <summary>A 16-bit unsigned integer kept apart from UINT (its own size in the runtime database).</summary>
        UShort,
        /// <summary>A long duration (IEC LTIME).</summary>
        LTime,
        /// <summary>A decimal number.</summary>
        Decimal,
        /// <summary>A number kept with its exact decimal digits.</summary>
        PreciseValue,
        /// <summary>A value scaled from its raw device value.</summary>
        ScaledValue,
        /// <summary>A value scaled from its raw device value by the smart scaling.</summary>
        SmartScaledValue,
        /// <summary>A length-prefixed string, a string kind beside String.</summary>
        pString,

        /// <summary>An analog value (its Min and Max are hidden in the variable list).</summary>
        ANALOG
    }
}
