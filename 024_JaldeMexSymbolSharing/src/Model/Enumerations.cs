using System;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// Kind of a data type, a symbol or a field. The format modules name the same kind in their
    /// own vocabulary (IEC names, CODESYS classes, sized names); these names share one value.
    /// </summary>
    public enum DataTypeKind
    {
        /// <summary>No kind: a name that is not a known type.</summary>
        Undefined = 0,
        UNDEF = Undefined,

        Bit = 1,
        BOOL = Bit,
        Int8 = 2,
        SINT = Int8,
        UInt8 = 3,
        USINT = UInt8,
        CHAR = 4,
        Int16 = 5,
        INT = Int16,
        Int = Int16,
        UInt16 = 6,
        UINT = UInt16,
        WORD = 7,
        Int32 = 8,
        DINT = Int32,
        UInt32 = 9,
        UDINT = UInt32,
        DWORD = 10,
        Int64 = 11,
        LINT = Int64,
        UInt64 = 12,
        ULINT = UInt64,
        Float = 13,
        REAL = Float,
        LREAL = 14,
        StringChar = 15,
        STRING = StringChar,
        String = StringChar,
        StringWide = 16,
        WSTRING = StringWide,
        WideString = StringWide,
        TIME = 17,
        DATE = 18,
        TOD = 19,
        LTOD = 20,
        Ptr = 21,
        ANY = 22,
        ALIAS_TO_ONLINE_CONSTRAINT = 23,
        /// <summary>A basic kind that the format does not tell; the last of the basic kinds.</summary>
        Unknown = 24,
        UNKNOWN = Unknown,
        NotDefined = Unknown,
        /// <summary>Last of the basic kinds: a kind above it needs a data type of its own.</summary>
        LastDatatype = Unknown,

        NamedBasicType = 40,
        Enumeration = 41,
        __ENUM = Enumeration,
        Structure = 42,
        __STRUCT = Structure,
        Array = 43,
        ARRAY = Array,
        FunctionBlock = 44,
        FUNCTION_BLOCK = FunctionBlock,

        Undefined_Enumeration = 50,
        Undefined_Structure = 51,
        Undefined_Array = 52,
        // The names the symbol screens use.
        None = Undefined,
        Boolean = Bit,
        DInt = Int32,
        LastBasicType = Unknown,
        dtkNamedType = NamedBasicType,
        dkEnum = Enumeration,
        dkString = StringChar,
        dkWString = StringWide,
        ArrayOfByte = 45,
        McSymbol = 46,
        DerivedType = 47,
        dkBitstring = 48,
        dkUnion = 49,
        BitField = dkBitstring,
        UnspecifiedDataTypeKind = Unknown,
        NamedBasic = NamedBasicType,
        /// <summary>An 8-bit bit string (beside WORD and DWORD).</summary>
        BYTE = 53,
        /// <summary>The IEC date and time of day (short name DT).</summary>
        DT = 54,
        /// <summary>A double-precision floating point kind that a symbol file names apart from LREAL.</summary>
        DOUBLE = 55,
        /// <summary>The extended boolean of a controller (a bit with its forcing and edge state).</summary>
        EBOOL = 56,
        /// <summary>A structure held in retentive (persistent) memory.</summary>
        PersistentStructure = 57,
    }

    /// <summary>Access that a symbol, a field or a data type grants to the panel.</summary>
    public enum AccessMode
    {
        Default = 0,
        None = 1,
        NoAccess = None,
        Read = 2,
        ReadOnly = Read,
        Write = 3,
        ReadWrite = 4,
        Hidden = 5,
        Protected = 6,
        OutOfDateAccess = 7,
        // The names the symbol screens use.
        NO_ACCESS = None,
        READ_ONLY = Read,
        WriteOnly = Write,
        WRITE_ONLY = Write,
        READ_WRITE = ReadWrite,
    }

    /// <summary>Result of reading a symbol source.</summary>
    public enum SubscribeResult
    {
        Success = 0,
        SUCCESS = Success,
        Subscribed = Success,
        BadProduct,
        DataError,
        DATAFORMAT_KO = DataError,
        NotSubscribed,
        UnknownError,
    }

    /// <summary>Result of writing a symbol destination.</summary>
    public enum PublishResult
    {
        Success = 0,
        BadProduct,
        InvalidSignature,
    }

    /// <summary>Errors raised by the engine and the modules through their OnError events.</summary>
    public enum ErrorCodes
    {
        NoError = 0,
        ApplicationException,
        DataTypeMismatch,
        ErrorDataExchangeCanceled,
        ErrorDataExchangeOngoing,
        ImportCanceledBySubscriptionModule,
        ModuleDataError,
        ModuleInternalError,
        ModulePublishError,
        NonCompatibleLink,
        RemoteConfigurationNotSupported,
        SYS_FileAccessFailure,
        SYS_ObjectLoadingFailed,
        SYS_SourceLoadError,
    }

    /// <summary>Kind of an error recorded in a link's DataErrors.</summary>
    public enum DataExchangeErrorCode
    {
        NoError = 0,
        CommunicationFailure,
        DataAccessError,
        DataSyntaxError,
        DATAFORMAT = DataSyntaxError,
        DataTypeMismatch,
        ErrorCommunicationWithDestination,
        ErrorDataFormatNotSupported,
        ErrorErrorInPlantSettings,
        INPUT,
        INVALID_VALUE,
        MISSING_ID,
        ModuleException,
        REFERENCIAL_INTEGRITY,
        UnrecognizedDataType,
        UnsupportItemType,
        UselessFunctionElement,
    }

    /// <summary>What a format does with its source: read it, write it, or both.</summary>
    public enum SymbolsFormatAccess
    {
        /// <summary>The format is read: the panel subscribes to its symbols.</summary>
        ReadSource = 0,
        ToSubscriber = ReadSource,
        /// <summary>The format is written: symbols are published to it.</summary>
        ReadTarget = 1,
        Write = ReadTarget,
        Output = ReadTarget,
        DIRECTION_WRITE_TO = ReadTarget,
        /// <summary>The format is read and written.</summary>
        ReadWriteTarget = 2,
        READ_AND_WRITE = ReadWriteTarget,
        /// <summary>Any of them, when formats are listed.</summary>
        Any = 3,
    }

    /// <summary>Where a link stands: opening, loading its source, connected to it, or closed.</summary>
    public enum SymbolsLinkState
    {
        sslsOpening = 0,
        Loading,
        CONNECTED,
        TARGET_CONNECTED,
        DISCONNECTED,
        slsClosed,
    }

    /// <summary>When a link reads its source again.</summary>
    public enum SymbolsLinkUpdateMode
    {
        /// <summary>Only when asked (UpdateNow).</summary>
        ON_DEMAND = 0,
        OnDemand = ON_DEMAND,
        /// <summary>As soon as the source changes.</summary>
        AUTOMATIC,
        Dynamic = AUTOMATIC,
        /// <summary>Never.</summary>
        DISABLE,
        None = DISABLE,
    }

    /// <summary>Result of checking that a connection points at a source of the format.</summary>
    public enum SourceValidateConnectionStatus
    {
        Unknown = 0,
        Void,
        OK,
        WellFormatted = OK,
        EmptyFile,
        NotSupportExtension,
    }

    /// <summary>State of a connection.</summary>
    public enum ConnectionStatus
    {
        NoConnection = 0,
        ConnectionIdentified,
        Ready,
        AccessDenied,
        Failure,
        SystemError,
        // The states the connection panels tell apart, and the editors' names.
        EmptyString,
        InvalidString,
        InvalidLink,
        NeedCredentials,
        UNKNOWN = NoConnection,
        ERROR = Failure,
        FATAL_ERROR = SystemError,
    }

    /// <summary>Status that the engineering tool gave its symbols.</summary>
    public enum SymbolsLinkSourceApplicativeStatus
    {
        NoStatus = 0,
        PublishedForClients,
        Uncompiled,
        Validated,
        // The statuses the editors give the links they make.
        SymbolsConsumed,
        Test,
        Professional,
        // The names the symbol screens use.
        NotSetted = 20,
        NotFound,
        Uninitialized,
        WriteAvailableWhenDesignerApplicationAbsent,
        WriteAvailableWhenDesignerApplicationOff,
        WriteAvailableWhenDesignerApplicationReadyToSend,
    }

    /// <summary>Whether a range lists allowed values or nothing.</summary>
    public enum RangeSetType
    {
        NoSet = 0,
        Allowed,
    }

    /// <summary>Direction of a function block's field list.</summary>
    public enum FieldListDirection
    {
        Undefined = 0,
        NoDefinedDirection = Undefined,
        Input,
        In = Input,
        Output,
        Out = Output,
        InOut,
        // The names the symbol screens use.
        InParameter = Input,
        OutParameter = Output,
        InOutParameter = InOut,
        StaticParameter = 10,
    }
}
