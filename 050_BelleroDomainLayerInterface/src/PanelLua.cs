/*
 * Holds the fixed texts used for panel Lua scripts and their settings. The top-level members are
 * general key names, and the nested static classes group the keys and values of one feature, such
 * as schedules, events, physical keys and LEDs, and the ExpLib math calls. Every member is a const
 * string, so C# copies its value into each caller at compile time; another assembly sees a changed
 * value only after it is rebuilt. The members hold no state and need no order of calls. A
 * constant's value, not its name, is the text that is written or compared, and several names
 * differ from their values.
 */
namespace Bellero.DomainLayer.Interface
{
    public static class PanelLua
    {
        public const string AllClear = "AllClear";
        public const string AllElements = "AllElements";
        public const string AlwaysOnTop = "AlwaysOnTop ";
        public const string APIErrorCode = "APIErrorCode";
        /// <summary>
        /// Holds the same text as Export.AppendFile, so either member produces "AppendFile".
        /// </summary>
        public const string AppendFile = "AppendFile";
        public const string Arg = "Arg";
        public const string Attribute = "Attribute";
        public const string ClassPath = "ClassPath";
        public const string Collapse = "Collapse";
        public const string ColumnIndex = "ColumnIndex";
        public const string Condition = "Condition";
        public const string Conditions = "Conditions";
        public const string Conflict = "Conflict";
        public const string Contents = "Contents";
        public const string Count = "Count";
        public const string Criteria = "Criterias";
        public const string Database = "Database";
        public const string DbMode = "DbMode";
        public const string Deadband = "Deadband";
        public const string DelayTrigger = "DelayTrigger";
        public const string DestinationFolder = "DestinationFolder";
        public const string DestinationStorage = "DestinationStorage";
        public const string Direction = "Direction";
        public const string DstPath = "DstPath";
        public const string Duration = "Duration";
        public const string EditBufferID = "EditBufferID";
        public const string EditPaneItemID = "EditPaneItemID";
        public const string EndTime = "EndTime";
        public const string Ethernet = "Ethernet";
        public const string Event = "Event";
        public const string Expand = "Expand";
        public const string FileKind = "FileKind";
        public const string FilePath = "FilePath";
        public const string Filter = "Filter";
        public const string FitOrigin = "FitOrigin";
        public const string Group = "Group";
        public const string Handle = "Handle";
        public const string HoldDelay = "HoldDelay";
        public const string Interval = "Interval";
        public const string ItemID = "ItemID";
        public const string KeepTime = "KeepTime";
        public const string Key = "Key";
        public const string Level = "Level";
        public const string List = "List";
        public const string LocationOnDesktop = "LocationOnDesktop ";
        public const string Management = "Management";
        /// <summary>
        /// Max and Min hold the same texts as Variable.Keys.Max and Min, so code reading the text
        /// cannot tell which member produced it.
        /// </summary>
        public const string Max = "Max";
        public const string MdlNo = "MdlNo";
        public const string MdlType = "MdlType";
        public const string Method = "Method";
        public const string Millisecond = "Millisecond";
        public const string Min = "Min";
        /// <summary>
        /// Holds the same text as SelfDownload.Mode.
        /// </summary>
        public const string Mode = "Mode";
        public const string ModeChange = "ModeChange";
        public const string Momentary = "Momentary";
        /// <summary>
        /// MomentaryOff and MomentaryOn contain a space and upper-case ON/OFF, unlike Momentary.
        /// Exact text must match, so "Momentary OFF" is the only form these give.
        /// </summary>
        public const string MomentaryOff = "Momentary OFF";
        public const string MomentaryOn = "Momentary ON";
        public const string Name = "Name";
        public const string NotifyID = "NotifyID";
        public const string NumberOfElements = "NumberOfElements";
        public const string Object = "Object";
        public const string Off = "Off";
        /// <summary>
        /// The case here is "On"/"Off", while PhysicalLed.On and Off are "ON"/"OFF". Which member
        /// is chosen decides the case of the text produced.
        /// </summary>
        public const string On = "On";
        public const string Open = "Open";
        public const string OpenKind = "OpenKind";
        public const string OperationLogTarget = "OperationLogTarget";
        public const string Operations = "Operations";
        public const string OperationType = "OperationType";
        public const string PaneID = "PaneID";
        /// <summary>
        /// The member is named ParentFrame, but the text is "Parent", the same text as
        /// ParentFrameProperties.Parent.
        /// </summary>
        public const string ParentFrame = "Parent";
        public const string Pattern = "Pattern";
        /// <summary>
        /// PositionX and PositionY, like WindowHeight and WindowWidth below, write short texts
        /// ("X", "Y", "Height", "Width") rather than their member names.
        /// </summary>
        public const string PositionX = "X";
        public const string PositionY = "Y";
        public const string Property = "Property";
        public const string ResultValue = "ResultValue";
        public const string Return = "Return";
        public const string SelectCount = "SelectCount";
        /// <summary>
        /// The _ScrFix keys are separate texts from SelectCount and StartItemID. A lookup by one
        /// never finds the other.
        /// </summary>
        public const string SelectCount_ScrFix = "SelectCount_ScrFix";
        public const string ShowAgain = "ShowAgain";
        /// <summary>
        /// The slide keys are lower camel case ("nextContent"), while
        /// SlideFrameOperations.Next.ToString() gives "Next". The enum name cannot stand in for
        /// these texts.
        /// </summary>
        public const string SlideNext = "nextContent";
        public const string SlidePrevious = "previousContent";
        public const string Source = "Source";
        public const string SourceFullpath = "SourceFullPath";
        public const string SourceStorage = "SourceStorage";
        public const string SrcPath = "SrcPath";
        public const string StartEvent = "StartEvent";
        public const string StartItemID = "StartItemID";
        public const string StartItemID_ScrFix = "StartItemID_ScrFix";
        public const string StartTime = "StartTime";
        public const string Statements = "Statements";
        public const string StepIndex = "StepIndex";
        public const string StepInfoIndex = "StepInfoIndex";
        public const string StepInfoIndexSub = "StepInfoIndexSub";
        public const string StopEvent = "StopEvent";
        /// <summary>
        /// The member name ends in Group, but the text is just "SystemError".
        /// </summary>
        public const string SystemErrorGroup = "SystemError";
        public const string TableNo = "TableNo";
        public const string Target = "Target";
        public const string TemplateFunc = "TemplateFunc";
        public const string Time = "Time";
        public const string Trigger = "Trigger";
        public const string Type = "Type";
        public const string Unit = "Unit";
        public const string UserLangType = "UserLangType";
        public const string Value = "Value";
        public const string Values = "Values";
        public const string VariableId = "VariableId";
        public const string WindowHeight = "Height";
        public const string WindowWidth = "Width";
        public const string Wrap = "Wrap";
        
        /// <summary>
        /// MethodNameStart and MethodNameStop hold the same texts as PhysicalKey.Start and Stop.
        /// They are told apart only by the context they are used in.
        /// </summary>
        public static class BlinkOperator
        {
            public const string MethodNameStart = "Start";
            public const string MethodNameStop = "Stop";
            public const string ScriptName = "Blink";
            public const string Speed = "Speed";
            public const string Value1 = "Value1";
            public const string Value2 = "Value2";
        }

        /// <summary>
        /// Each type name maps to a full ExpLib conversion call name. Byte and USINT both give
        /// "ExpLib.toUint8", and UnsignedInt and WORD both give "ExpLib.toUint16", so each pair
        /// produces identical text. SINT, INT and DINT map to toInt8, toInt16 and toInt32.
        /// </summary>
        public static class CastType
        {
            public const string Byte = "ExpLib.toUint8";
            public const string DINT = "ExpLib.toInt32";
            public const string INT = "ExpLib.toInt16";
            public const string SINT = "ExpLib.toInt8";
            public const string UnsignedInt = "ExpLib.toUint16";
            public const string USINT = "ExpLib.toUint8";
            public const string WORD = "ExpLib.toUint16";
        }

        /// <summary>
        /// Keys name the parts of a column entry: Column, Condition and Data.
        /// </summary>
        public static class ColumnType
        {
            public static class Keys
            {
                public const string Column = "Column";
                public const string Condition = "Condition";
                public const string Data = "Data";
            }

            /// <summary>
            /// Values mixes comparison operator texts (EQ, NEQ, GT, GTE, LT, LTE) with column
            /// names. Some column names contain a space, such as "Alarm Severity", and the space is
            /// part of the text to match.
            /// </summary>
            public static class Values
            {
                public const string AlarmSeverity = "Alarm Severity";
                public const string AlarmStatus = "Alarm Status";
                public const string Any = "Any";
                public const string EQ = "EQ";
                public const string GroupName = "Group Name";
                public const string GT = "GT";
                public const string GTE = "GTE";
                public const string LT = "LT";
                public const string LTE = "LTE";
                public const string NEQ = "NEQ";
                public const string Status = "Status";
                public const string TargetVariable = "TargetVariable";
                public const string Type = "Type";
                public const string VariableID = "VariableID";
            }
        }

        public static class DatabaseType
        {
            public static class Keys
            {
                public const string Name = "Name";
                public const string TableName = "TableName";
                public const string Type = "Type";
            }
        }

        /// <summary>
        /// InputVariable's text is "InputVariableValue", not the member name. The other event names
        /// equal their member names.
        /// </summary>
        public static class EventNames
        {
            public const string DatabaseUpdated = "DatabaseUpdated";
            public const string InputVariable = "InputVariableValue";
            public const string LowSpace = "LowSpace";
            public const string TimeArrived = "TimeArrived";
            public const string Timeout = "Timeout";
            public const string ValueChanged = "ValueChanged";
        }

        /// <summary>
        /// Each value already carries the "ExpLib." prefix, so a caller adds only the argument
        /// list. For example, Sqrt gives "ExpLib.sqrt", and appending "(x)" yields
        /// "ExpLib.sqrt(x)". Random already ends in "()", and E and PI are written without
        /// parentheses.
        /// </summary>
        public static class ExpLib
        {
            public const string Abs = "ExpLib.abs";
            public const string Acos = "ExpLib.acos";
            public const string Asin = "ExpLib.asin";
            public const string Atan = "ExpLib.atan";
            public const string Atan2 = "ExpLib.atan2";
            public const string BitwiseAnd = "ExpLib.band";
            public const string BitwiseNot = "ExpLib.bnot";
            public const string BitwiseOr = "ExpLib.bor";
            public const string BitwiseXor = "ExpLib.bxor";
            public const string Ceil = "ExpLib.ceil";
            public const string Cos = "ExpLib.cos";
            public const string E = "ExpLib.E";
            public const string Exp = "ExpLib.exp";
            public const string Floor = "ExpLib.floor";
            /// <summary>
            /// FromData and ToData are bracketed tokens without the ExpLib prefix, so they are not
            /// call names like the rest of this class.
            /// </summary>
            public const string FromData = "[FromData]";
            public const string IEEEremainder = "ExpLib.IEEEremainder";
            public const string LeftShift = "ExpLib.blshift";
            public const string Log = "ExpLib.log";
            public const string Max = "ExpLib.max";
            public const string Min = "ExpLib.min";
            public const string PI = "ExpLib.PI";
            public const string Pow = "ExpLib.pow";
            public const string Random = "ExpLib.random()";
            public const string RightShift = "ExpLib.brshift";
            public const string Rint = "ExpLib.rint";
            public const string Round = "ExpLib.round";
            public const string Sin = "ExpLib.sin";
            public const string Sqrt = "ExpLib.sqrt";
            public const string Tan = "ExpLib.tan";
            public const string ToData = "[ToData]";
            /// <summary>
            /// The bitwise shifts map to blshift, brshift and, for the unsigned right shift,
            /// blrshift. Note the extra l in that last name.
            /// </summary>
            public const string UnsignedRightShift = "ExpLib.blrshift";
        }

        public static class Export
        {
            public const string AppendFile = "AppendFile";
            public const string LatestData = "LatestData";
        }

        public static class ExternalDevice
        {
            public static class Keys
            {
                public const string Storage = "Storage";
            }
        }

        /// <summary>
        /// These are the texts of source-generation keys. UnaryOperation is the one key whose
        /// companion texts appear in GenerateSourceValues.
        /// </summary>
        public static class GenerateSourceKeys
        {
            public const string BitwiseAndNode = "BitwiseAndNode";
            public const string BitwiseOrNode = "BitwiseOrNode";
            public const string BracketedArgs = "BracketedArgs";
            public const string ConstantValue = "ConstantValue";
            public const string ElementAccess = "ElementAccess";
            public const string LeftShiftNode = "LeftShiftNode";
            public const string ObjectName = "ObjectName";
            public const string ObjectType = "ObjectType";
            public const string RightShiftNode = "RightShiftNode";
            public const string TargetProperty = "TargetProperty";
            public const string UnaryOperation = "UnaryOperation";
        }

        /// <summary>
        /// GenerateSourceValues.BitwiseNot is "BitwiseNot", while ExpLib.BitwiseNot is
        /// "ExpLib.bnot". Members with the same name give different texts in the two classes.
        /// </summary>
        public static class GenerateSourceValues
        {
            public const string BitwiseNot = "BitwiseNot";
            public const string LogicalNot = "LogicalNot";
        }

        public static class Inactivity
        {
            public static class Keys
            {
                public const string Minutes = "Minutes";
            }
        }

        public static class LowSpace
        {
            public static class Keys
            {
                public const string FreeSpace = "FreeSpace";
                public const string StorageDrive = "StorageDrive";
            }
        }

        /// <summary>
        /// Lua names are case-sensitive, so the mixed case here matters. setValue, addValue and the
        /// other arithmetic and logic names are lower camel case, while Set, Reset, Delete and the
        /// hide-flag names start upper case. Acknowledge writes the short text "Ack".
        /// </summary>
        public static class MethodNames
        {
            public const string Acknowledge = "Ack";
            public const string AddValue = "addValue";
            public const string AndValue = "andValue";
            public const string BeepAction = "beepAction";
            public const string BitToggle = "bitToggle";
            /// <summary>
            /// ContentIdValue and ScreenIdValue write the setter names "setContentId" and
            /// "setScreenId", not their member names.
            /// </summary>
            public const string ContentIdValue = "setContentId";
            public const string Delete = "Delete";
            public const string DeleteHiddenLog = "DeleteHiddenLog";
            public const string DivideValue = "divValue";
            public const string ModValue = "modValue";
            public const string MultiplyValue = "mulValue";
            public const string NandValue = "nandValue";
            public const string NorValue = "norValue";
            public const string OrValue = "orValue";
            public const string Reset = "Reset";
            public const string ResetCounter = "ResetCounter";
            public const string ResetHideFlag = "ResetHideFlag";
            public const string ScreenIdValue = "setScreenId";
            public const string Set = "Set";
            public const string SetHideFlag = "SetHideFlag";
            public const string SetValue = "setValue";
            public const string SubValue = "subValue";
            public const string XorValue = "xorValue";
        }

        /// <summary>
        /// DataLogging's text is "Logging". The other object types equal their member names.
        /// </summary>
        public static class ObjectTypes
        {
            public const string Alarm = "Alarm";
            public const string Container = "Container";
            public const string DataLogging = "Logging";
            public const string Expressions = "Expressions";
            public const string NamedConstant = "NamedConstant";
            public const string OperationLog = "OperationLog";
            public const string Recipes = "Recipes";
            public const string Scripts = "Scripts";
            public const string TargetConfigurations = "TargetConfigurations";
            public const string Variables = "Variables";
        }

        public static class ParentFrameProperties
        {
            public const string ContentID = "ScreenID";
            public const string Parameter = "Parameter";
            public const string Parent = "Parent";
            public const string ScreenId = "ScreenId";
        }

        /// <summary>
        /// These texts differ from the PhysicalKeyTypes enum names. For example,
        /// Minus_1st.ToString() gives "Minus_1st" but Minus1 is "MinusFirst", and Go_to_point gives
        /// "Go_to_point" but GoToPoint is "GOTOPOINT". A key type must be mapped explicitly, not
        /// converted with ToString().
        /// </summary>
        public static class PhysicalKey
        {
            public const string F1 = "F1";
            public const string F2 = "F2";
            public const string Fast = "FAST";
            public const string GoToPoint = "GOTOPOINT";
            public const string HandGuide = "HandGuide";
            public const string Jog = "Jog";
            public const string JogMode = "JOGMODE";
            public const string Minus1 = "MinusFirst";
            public const string Minus2 = "MinusSecond";
            public const string Minus3 = "MinusThird";
            public const string Minus4 = "MinusFourth";
            public const string Minus5 = "MinusFifth";
            public const string Minus6 = "MinusSixth";
            public const string ObjectName = "PhysicalKey";
            public const string Pause = "PAUSE";
            public const string Play = "PLAY";
            public const string Plus1 = "PlusFirst";
            public const string Plus2 = "PlusSecond";
            public const string Plus3 = "PlusThird";
            public const string Plus4 = "PlusFourth";
            public const string Plus5 = "PlusFifth";
            public const string Plus6 = "PlusSixth";
            /// <summary>
            /// Press and Release equal PhysicalKeyGestureTypes.Press and Release as text. For these
            /// two, the enum's ToString() gives the same value.
            /// </summary>
            public const string Press = "Press";
            public const string Pwr = "PWR";
            public const string Release = "Release";
            public const string Servo = "SERVO";
            public const string Slow = "SLOW";
            public const string SmartFrame = "SMARTFRAME";
            public const string Start = "Start";
            public const string Step = "Step";
            public const string Stop = "Stop";
        }

        /// <summary>
        /// Power, Servo and Error ("POWER", "SERVO", "ERROR") match PhysicalLedTypes member names
        /// exactly. On and Off are upper case, while PhysicalLedOperations.On.ToString() gives
        /// "On", so the operation enum's text does not match here.
        /// </summary>
        public static class PhysicalLed
        {
            /// <summary>
            /// Err and Error, like Pwr and Power, are distinct texts. A comparison against one does
            /// not match the other.
            /// </summary>
            public const string Err = "ERR";
            public const string Error = "ERROR";
            public const string ObjectName = "PhysicalLED";
            public const string Off = "OFF";
            public const string On = "ON";
            public const string Power = "POWER";
            public const string Pro = "PRO";
            public const string Pwr = "PWR";
            public const string Run = "RUN";
            public const string Servo = "SERVO";
        }

        public static class Schedule
        {
            /// <summary>
            /// Keys name the fields of a schedule time. Note that Weekday's text is "WeekDay", with
            /// an upper-case D.
            /// </summary>
            public static class Keys
            {
                public const string Day = "Day";
                public const string Frequency = "Frequency";
                public const string Hour = "Hour";
                public const string Minute = "Minute";
                public const string Month = "Month";
                public const string Second = "Second";
                public const string Weekday = "WeekDay";
            }

            /// <summary>
            /// Values holds the five period texts, from Hourly to Yearly, each equal to its member
            /// name.
            /// </summary>
            public static class Values
            {
                public const string Daily = "Daily";
                public const string Hourly = "Hourly";
                public const string Monthly = "Monthly";
                public const string Weekly = "Weekly";
                public const string Yearly = "Yearly";
            }
        }

        /// <summary>
        /// Only FunctionName holds a Lua function name ("downloadFromFtp"). The remaining members
        /// are key names, not their contents.
        /// </summary>
        public static class SelfDownload
        {
            public const string Directory = "Directory";
            public const string FTPServer = "FTPServer";
            public const string FunctionName = "downloadFromFtp";
            public const string Mode = "Mode";
            public const string Password = "Password";
            public const string PortNumber = "PortNumber";
            public const string UserName = "UserName";
        }

        /// <summary>
        /// Each type value equals its member name: Channels, Formula and Preferences.
        /// </summary>
        public static class TypeValues
        {
            public const string Channels = "Channels";
            public const string Formula = "Formula";
            public const string Preferences = "Preferences";
        }

        public static class Variable
        {
            /// <summary>
            /// Max and Min hold the same texts as the top-level Max and Min keys. VarId is shorter
            /// than the top-level VariableId, so the two are not interchangeable.
            /// </summary>
            public static class Keys
            {
                public const string Boundary = "Boundary";
                public const string Max = "Max";
                public const string Min = "Min";
                public const string Offset = "Offset";
                public const string Range = "Range";
                public const string VarId = "VarId";
            }
        }
    }
}
