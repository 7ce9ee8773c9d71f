using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    ///     Define property name of translatable object key
    /// </summary>
    public static class TOAProperty
    {
        /// <summary>
        ///     The translatable object key attribute of blockly type
        /// </summary>
        public const string BlocklyType = nameof(BlocklyType);
        /// <summary>
        ///     The translatable object key attribute of token id
        /// </summary>
        public const string TokenId = nameof(TokenId);
        /// <summary>
        ///     The translatable object key attribute of detail type
        /// </summary>
        public const string Type = nameof(Type);
        /// <summary>
        ///     The translatable object key attribute of validation id
        /// </summary>
        public const string ValidationID = nameof(ValidationID);
        /// <summary>
        ///     The translatable object key attribute of x pos on block
        /// </summary>
        public const string X = nameof(X);
        /// <summary>
        ///     The translatable object key attribute of y pos on block
        /// </summary>
        public const string Y = nameof(Y);

        /// <summary>
        ///     Define property name of ExportOperationLog script function
        /// </summary>
        public static class ExportOperationLogOperator
        {
            /// <summary>
            ///     Func name of script function
            /// </summary>
            public static string Func = Values.TypeName;

            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of OperationType property
                /// </summary>
                public const string OperationType = nameof(OperationType);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of ExportOperationLog script function name
                /// </summary>
                public const string TypeName = "ExportOperationLog";
            }
        }

        /// <summary>
        ///     Define property name of Security script function
        /// </summary>
        public static class SecurityOperator
        {
            /// <summary>
            ///     Func name of script function
            /// </summary>
            public static string Func = Values.TypeName;

            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of OperationType property
                /// </summary>
                public const string OperationType = nameof(OperationType);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Export operation
                /// </summary>
                public const string Export = "Export";

                /// <summary>
                ///     The translatable object value attribute of Import operation
                /// </summary>
                public const string Import = "Import";

                /// <summary>
                ///     The translatable object value attribute of Login operation
                /// </summary>
                public const string Login = "Login";

                /// <summary>
                ///     The translatable object value attribute of Logout operation
                /// </summary>
                public const string Logout = "Logout";

                /// <summary>
                ///     The translatable object value attribute of PopupSystemLoginDialog operation
                /// </summary>
                public const string PopupSystemLoginDialog = "PopupSystemLoginDialog";

                /// <summary>
                ///     The translatable object value attribute of security script function name
                /// </summary>
                public const string TypeName = "Security";
            }
        }

        /// <summary>
        ///     Define property names of Expression script
        /// </summary>
        public static class Expression
        {
            /// <summary>
            ///     The translatable object key attribute of Expression And ExpressionData property
            ///     of script expression block
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of expression property
                /// </summary>
                public static string Expression = nameof(Expression);

                /// <summary>
                ///     The translatable object key attribute of expressionData property
                /// </summary>
                public static string ExpressionData = nameof(ExpressionData);
            }
        }

        /// <summary>
        ///     Define property name of AlarmGroup script function
        /// </summary>
        public static class AlarmGroupOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of AlarmGroupId property
                /// </summary>
                public const string AlarmGroupId = nameof(AlarmGroupId);

                /// <summary>
                ///     The translatable object key attribute of Condition property
                /// </summary>
                public const string Condition = nameof(Condition);

                /// <summary>
                ///     The translatable object key attribute of SetHideFlag property
                /// </summary>
                public const string SetHideFlag = nameof(SetHideFlag);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of AlarmGroup script function name
                /// </summary>
                public const string TypeName = "AlarmGroup";
            }
        }

        /// <summary>
        ///     Define property name of alarm occurrence trigger
        /// </summary>
        public static class AlarmOccurrenceTrigger
        {
            /// <summary>
            ///     Define keys of AlarmOccurrenceTrigger properties
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     Alarm condition as AlarmConditionTypes.Acknowledge, AlarmConditionTypes.Delete, AlarmConditionTypes.Reset.
                /// </summary>
                public const string Condition = nameof(Condition);

                /// <summary>
                ///     A alarm type as index. 0:  AlarmType.HiHi, 1:AlarmType.Hi, 2: AlarmType.Lo, 3: AlarmType.LoLo
                /// </summary>
                public const string Severity = nameof(Severity);
            }
        }

        /// <summary>
        ///     Define property name of alarm status change trigger
        /// </summary>
        public static class AlarmStatusChangeTrigger
        {
            /// <summary>
            ///     Define keys of AlarmStatusChangeTrigger properties
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     Alarm condition as AlarmState.Active, AlarmState.Ack, AlarmState.Reset
                /// </summary>
                public const string AlarmCategory = nameof(AlarmCategory);

                /// <summary>
                ///     Alarm severity as AlarmType.HiHi, AlarmType.Hi, AlarmType.Lo, AlarmType.LoLo
                /// </summary>
                public const string Condition = nameof(Condition);
            }

            /// <summary>
            ///     The translatable object value attribute of alarm type
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of  Hi
                /// </summary>
                public const string Hi = "Hi";

                /// <summary>
                ///     The translatable object value attribute of  HiHi
                /// </summary>
                public const string HiHi = "HiHi";

                /// <summary>
                ///     The translatable object value attribute of  Lo
                /// </summary>
                public const string Lo = "Lo";

                /// <summary>
                ///     The translatable object value attribute of  LoLo
                /// </summary>
                public const string LoLo = "LoLo";
            }
        }

        /// <summary>
        ///     Define property name of AlarmSummary script function
        /// </summary>
        public static class AlarmSummaryOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of alarm seleted alarm summary
                /// </summary>
                public const string AlarmSummary = nameof(AlarmSummary);

                /// <summary>
                ///     The translatable object key attribute of Condition property
                /// </summary>
                public const string Condition = nameof(Condition);

                /// <summary>
                ///     The translatable object key attribute of SetHideFlag property
                /// </summary>
                public const string SetHideFlag = nameof(SetHideFlag);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of AlarmSummary script function name
                /// </summary>
                public const string TypeName = "AlarmSummary";
            }
        }

        /// <summary>
        ///     Define property name of Array script function
        /// </summary>
        public static class ArrayOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of IsAll property.
                /// </summary>
                public const string IsAll = nameof(IsAll);

                /// <summary>
                ///     The translatable object key attribute of Length property.
                /// </summary>
                public const string Length = nameof(Length);

                /// <summary>
                ///     The translatable object key attribute of Operation property.
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of SourceStartIndex property.
                /// </summary>
                public const string SourceStartIndex = nameof(SourceStartIndex);

                /// <summary>
                ///     The translatable object key attribute of StartIndex property.
                /// </summary>
                public const string StartIndex = nameof(StartIndex);
            }

            /// <summary>
            ///     Property values of operator key.
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of ArrayCopy function name.
                /// </summary>
                public const string Copy = "ArrayCopy";

                /// <summary>
                ///     The translatable object value attribute of CopyTo function name.
                /// </summary>
                public const string CopyTo = "CopyTo";

                /// <summary>
                ///     The translatable object value attribute of ArraySet function name.
                /// </summary>
                public const string Set = "ArraySet";

                /// <summary>
                ///     The translatable object value attribute of SetTo function name.
                /// </summary>
                public const string SetTo = "SetTo";

                /// <summary>
                ///     The translatable object value attribute of Array script function name
                /// </summary>
                public const string TypeName = "Array";
            }
        }

        /// <summary>
        ///     Define property name of Beep script function
        /// </summary>
        public static class BeepOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of OperationType property
                /// </summary>
                public const string OperationType = nameof(OperationType);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Beep script function name
                /// </summary>
                public const string TypeName = "Beep";
            }
        }

        /// <summary>
        ///     Define property names of Blink script
        /// </summary>
        public static class BlinkOperator
        {
            /// <summary>
            ///     The translatable object key attribute of Blink Color, Transparency, Blink1Color, Blink2Color, BlinkTargetType, BlinkSpeed property
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Blink1 color
                /// </summary>
                public const string Blink1 = nameof(Blink1);

                /// <summary>
                ///     The translatable object key attribute of Blink2 color
                /// </summary>
                public const string Blink2 = nameof(Blink2);

                /// <summary>
                ///     The translatable object key attribute of blink speed
                /// </summary>
                public const string BlinkSpeed = nameof(BlinkSpeed);

                /// <summary>
                ///     The translatable object key attribute of blink target type
                /// </summary>
                public const string BlinkTarget = nameof(BlinkTarget);

                /// <summary>
                ///     The translatable object key attribute of blink color
                /// </summary>
                public const string Color = nameof(Color);

                /// <summary>
                ///     The translatable object key attribute of ColorIndexEnabled property
                /// </summary>
                public const string ColorIndexEnabled = nameof(ColorIndexEnabled);

                /// <summary>
                ///     The translatable object key attribute of blink transparency
                /// </summary>
                public const string Transparency = nameof(Transparency);
            }

            /// <summary>
            ///     The translatable object value attribute of script function type name
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of blink script function type name
                /// </summary>
                public const string TypeName = "Blink";
            }
        }

        /// <summary>
        ///     Define property name of BlockTrend script function
        /// </summary>
        public static class BlockTrendOperator
        {
            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of BlockTrend property
                /// </summary>
                public const string BlockTrend = nameof(BlockTrend);

                /// <summary>
                ///     The translatable object key attribute of Channels property
                /// </summary>
                public const string Channels = nameof(Channels);

                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of All channels operation.
                /// </summary>
                public const string AllChannels = "All Channels";

                /// <summary>
                ///     The translatable object value attribute of channel operation
                /// </summary>
                public const string ChannelPrefix = "Channel";

                /// <summary>
                ///     The translatable object value attribute of clear operation
                /// </summary>
                public const string Clear = "Clear";

                /// <summary>
                ///     The translatable object value attribute of clear draw operation.
                /// </summary>
                public const string ClearDraw = "ClearDraw";

                /// <summary>
                ///     The translatable object value attribute of draw operation.
                /// </summary>
                public const string Draw = "Draw";

                /// <summary>
                ///     The translatable object value attribute of BlockTrend script function name
                /// </summary>
                public const string TypeName = "BlockTrend";
            }
        }

        /// <summary>
        ///     Define property name of CancelBlink script function
        /// </summary>
        public static class CancelBlinkOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of blink target type
                /// </summary>
                public const string BlinkTarget = nameof(BlinkTarget);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of CancelBlink script function name
                /// </summary>
                public const string TypeName = "CancelBlink";
            }
        }

        /// <summary>
        ///     Define property name of cancel script operator
        /// </summary>
        public static class CancelOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Cancel script function name
                /// </summary>
                public const string TypeName = "Cancel";
            }
        }

        /// <summary>
        ///     Define property name of cast expression
        /// </summary>
        public static class CastExpression
        {
            //========================================
            // Properties
            //========================================

            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of CastType property
                /// </summary>
                public const string CastType = nameof(CastType);

                /// <summary>
                ///     The translatable object key attribute of Target property
                /// </summary>
                public const string Target = nameof(Target);
            }

            /// <summary>
            ///     Define property values of cast expression
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of CastExpression script function name
                /// </summary>
                public const string TypeName = "CastExpression";
            }
        }

        /// <summary>
        ///     Define property names of ClearOperationLog script function
        /// </summary>
        public static class ClearOperationLogOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of ClearOperationLog script function name
                /// </summary>
                public const string TypeName = "ClearOperationLog";
            }
        }

        /// <summary>
        ///     Define property name of compound statements
        /// </summary>
        public static class CompoundStatement
        {
            //========================================
            // Properties
            //========================================

            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Statements property
                /// </summary>
                public const string Statements = nameof(Statements);
            }

            /// <summary>
            ///     Define property values of compound statements
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of CompoundStatements script function name
                /// </summary>
                public const string TypeName = "CompoundStatements";
            }
        }

        /// <summary>
        ///     Define structure present ConditionTrigger
        /// </summary>
        public static class ConditionTrigger
        {
            //========================================
            // Properties
            //========================================

            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of DeadBandValue property
                /// </summary>
                public const string DeadBandValue = nameof(DeadBandValue);

                /// <summary>
                ///     The translatable object key attribute of HoldDelayValue property
                /// </summary>
                public const string HoldDelayValue = nameof(HoldDelayValue);

                /// <summary>
                ///     The translatable object key attribute of IsDeadband property
                /// </summary>
                public const string IsDeadBand = nameof(IsDeadBand);

                /// <summary>
                ///     The translatable object key attribute of IsHoldDelay property
                /// </summary>
                public const string IsHoldDelay = nameof(IsHoldDelay);

                /// <summary>
                ///     The translatable object key attribute of LeftOperator property
                /// </summary>
                public const string LeftOperator = nameof(LeftOperator);

                /// <summary>
                ///     The translatable object key attribute of LeftValue property
                /// </summary>
                public const string LeftValue = nameof(LeftValue);

                /// <summary>
                ///     The translatable object key attribute of RightOperator property
                /// </summary>
                public const string RightOperator = nameof(RightOperator);

                /// <summary>
                ///     The translatable object key attribute of RightValue property
                /// </summary>
                public const string RightValue = nameof(RightValue);
            }
        }

        /// <summary>
        ///     Define property name of Constant script
        /// </summary>
        public static class Constant
        {
            /// <summary>
            ///     The translatable object key attribute of Constant value
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Value property
                /// </summary>
                public const string Value = nameof(Value);
            }

            /// <summary>
            ///     The translatable object value attribute of constant script function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Bool constant script function type name
                /// </summary>
                public const string BoolTypeName = "Bool";

                /// <summary>
                ///     The translatable object value attribute of DateAndTime constant script function type name
                /// </summary>
                public const string DateAndTimeTypeName = "DateAndTime";

                /// <summary>
                ///     The translatable object value attribute of Date constant script function type name
                /// </summary>
                public const string DateTypeName = "Date";

                /// <summary>
                ///     The translatable object value attribute of Double constant script function type name
                /// </summary>
                public const string DoubleTypeName = "Double";

                /// <summary>
                ///     The translatable object value attribute of Enum constant script function type name
                /// </summary>
                public const string Enum = "Enum";

                /// <summary>
                ///     The translatable object value attribute of Float constant script function type name
                /// </summary>
                public const string FloatTypeName = "Float";

                /// <summary>
                ///     The translatable object value attribute of Int constant script function type name
                /// </summary>
                public const string IntTypeName = "Int";

                /// <summary>
                ///     The translatable object value attribute of Long constant script function type name
                /// </summary>
                public const string LongTypeName = "Long";

                /// <summary>
                ///     The translatable object value attribute of String constant script function type name
                /// </summary>
                public const string StringTypeName = "String";

                /// <summary>
                ///     The translatable object value attribute of TimeOfDay constant script function type name
                /// </summary>
                public const string TimeOfDayTypeName = "TimeOfDay";

                /// <summary>
                ///     The translatable object value attribute of Time constant script function type name
                /// </summary>
                public const string TimeTypeName = "Time";
            }
        }

        /// <summary>
        ///     Define translatable object key name of content change operator
        /// </summary>
        public static class ContentChangeOperator
        {
            /// <summary>
            ///     Property key names of content change operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);
            }

            /// <summary>
            ///     Property value names of content change operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of operation type(Content or Previous)
                /// </summary>
                public const string Content = "Content";

                /// <summary>
                ///     The translatable object value attribute of operation type(Content or Previous)
                /// </summary>
                public const string Previous = "Previous";

                /// <summary>
                ///     The translatable object value attribute of content change operator name to select
                ///     content change operation script function
                /// </summary>
                public const string TypeName = "ContentChange";
            }
        }

        /// <summary>
        ///     Define property name of Content/Screen trigger
        /// </summary>
        public static class ContentStatusTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of Content/Screen Status trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Condition property
                /// </summary>
                public const string Condition = nameof(Condition);

                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of ScreenId property
                /// </summary>
                public const string ScreenId = nameof(ScreenId);
            }

            /// <summary>
            ///     The translatable object value attribute of trigger event
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Active	property
                /// </summary>
                public const string Active = "Active";

                /// <summary>
                ///     The translatable object value attribute of AfterFirstDrawing property
                /// </summary>
                public const string AfterFirstDrawing = "AfterFirstDrawing";

                /// <summary>
                ///     The translatable object value attribute of Inactive property
                /// </summary>
                public const string Inactive = "Inactive";

                /// <summary>
                ///     The translatable object value attribute of ContentStatus	script function name
                /// </summary>
                public const string TypeName = "ContentStatus";
            }
        }

        /// <summary>
        ///     Define property name of DataDisplayInputModeChange script function
        /// </summary>
        public static class DataDisplayInputModeChangeOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of DataDisplay property
                /// </summary>
                public const string DataDisplay = nameof(DataDisplay);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of DataDisplayInputModeChange script function name
                /// </summary>
                public const string TypeName = "DataDisplayInputModeChange";
            }
        }

        /// <summary>
        ///     Define property name of DataLoggingOperator script function
        /// </summary>
        public static class DataLoggingOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of LoggingGroup property
                /// </summary>
                public const string LoggingGroup = nameof(LoggingGroup);

                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of RecordLogging operation
                /// </summary>
                public const string RecordLogging = "RecordLogging";

                /// <summary>
                ///     The translatable object value attribute of DataLoggingOperator script function name
                /// </summary>
                public const string TypeName = "DataLogging";
            }
        }

        /// <summary>
        ///     Define property name of DebugPrint script function
        /// </summary>
        public static class DebugPrintOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of DebugPrint script function name
                /// </summary>
                public const string TypeName = "DebugPrint";
            }
        }

        /// <summary>
        ///     Define property name of Delay script function
        /// </summary>
        public static class DelayOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Delay script function name
                /// </summary>
                public const string TypeName = "Delay";
            }
        }

        /// <summary>
        ///     Define property name of Talviza driver operator function
        /// </summary>
        public static class DriverTalvizaOperator
        {
            /// <summary>
            ///     The translatable object key attribute of Driver Tool property
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Ethernet property
                /// </summary>
                public const string Ethernet = nameof(Ethernet);

                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);
            }

            /// <summary>
            ///     The translatable object value attribute of driver tool script operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of backup script function name.
                /// </summary>
                public const string Backup = "Backup";

                /// <summary>
                ///     The translatable object value attribute of restore script function name.
                /// </summary>
                public const string Restore = "Restore";

                /// <summary>
                ///     The translatable object value attribute of DriverTalviza script function name.
                /// </summary>
                public const string TypeName = "DriverTalviza";
            }
        }

        /// <summary>
        ///     Define property name of ExportAlarmData script function
        /// </summary>
        public static class ExportAlarmDataOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of AppendToExistingFile property
                /// </summary>
                public const string AppendToExistingFile = nameof(AppendToExistingFile);

                /// <summary>
                ///     The translatable object key attribute of ExportLatestData property
                /// </summary>
                public const string ExportLatestData = nameof(ExportLatestData);

                /// <summary>
                ///     The translatable object key attribute of SelectedAlarmGroup property
                /// </summary>
                public const string SelectedAlarmGroup = nameof(SelectedAlarmGroup);

                /// <summary>
                ///     The translatable object key attribute of SelectedOperation property
                /// </summary>
                public const string SelectedOperation = nameof(SelectedOperation);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of ExportAlarmData script function name
                /// </summary>
                public const string TypeName = "ExportAlarmData";
            }
        }

        /// <summary>
        ///     Define property name of ExportLogData script function
        /// </summary>
        public static class ExportLogDataOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of EnableAppend property
                /// </summary>
                public const string EnableAppend = nameof(EnableAppend);

                /// <summary>
                ///     The translatable object key attribute of IsLatest property
                /// </summary>
                public const string IsLatest = nameof(IsLatest);

                /// <summary>
                ///     The translatable object key attribute of LoggingGroup property
                /// </summary>
                public const string LoggingGroup = nameof(LoggingGroup);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of ExportLogData script function name
                /// </summary>
                public const string TypeName = "ExportLogData";
            }
        }

        /// <summary>
        ///     Define property name of ExternalDeviceLowSpace trigger
        /// </summary>
        public static class ExternalDeviceLowSpaceTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of ExternalDeviceLowSpaceTrigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Space property
                /// </summary>
                public const string Space = nameof(Space);

                /// <summary>
                ///     The translatable object key attribute of Storage property
                /// </summary>
                public const string Storage = nameof(Storage);
            }

            /// <summary>
            ///     The translatable object value attribute of Storage property
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Storage property
                /// </summary>
                public const string SDCard = nameof(SDCard);

                /// <summary>
                ///     The translatable object value attribute of Storage property
                /// </summary>
                public const string USBStorage = nameof(USBStorage);
            }
        }

        /// <summary>
        ///     Define property name of ExternalDevice script function
        /// </summary>
        public static class ExternalDeviceOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of Storage property
                /// </summary>
                public const string Storage = nameof(Storage);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of External device download operation
                /// </summary>
                public const string Download = "Download";

                /// <summary>
                ///     The translatable object value attribute of External device eject operation
                /// </summary>
                public const string Eject = "Eject";

                /// <summary>
                ///     The translatable object value attribute of Storage property
                /// </summary>
                public const string SDCard = nameof(SDCard);

                /// <summary>
                ///     The translatable object value attribute of ExternalDevice script function name
                /// </summary>
                public const string TypeName = "ExternalDevice";

                /// <summary>
                ///     The translatable object value attribute of External device upload operation
                /// </summary>
                public const string Upload = "Upload";

                /// <summary>
                ///     The translatable object value attribute of Storage property
                /// </summary>
                public const string USBStorage = nameof(USBStorage);
            }
        }

        /// <summary>
        ///     Define property name of FileManagement script function
        /// </summary>
        public static class FileManagementOperator
        {
            /// <summary>
            ///     Defines keys of File Management Script Function
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of DestinationPath property
                /// </summary>
                public const string DestinationPath = nameof(DestinationPath);

                /// <summary>
                ///     The translatable object key attribute of DestinationStorage property
                /// </summary>
                public const string DestinationStorage = nameof(DestinationStorage);

                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of SourcePath property
                /// </summary>
                public const string SourcePath = nameof(SourcePath);

                /// <summary>
                ///     The translatable object key attribute of SourceStorage property
                /// </summary>
                public const string SourceStorage = nameof(SourceStorage);

                /// <summary>
                ///     The translatable object key attribute of WhenConflict property
                /// </summary>
                public const string WhenConflict = nameof(WhenConflict);
            }

            /// <summary>
            ///     Defines values of File Management Script Function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of FileManagement script function name
                /// </summary>
                public const string TypeName = "FileManagement";
            }
        }

        /// <summary>
        ///     Define structure present Gesture trigger
        /// </summary>
        public static class GestureTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of gesture trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of DelayTime property
                /// </summary>
                public const string DelayTime = nameof(DelayTime);

                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of EventType property
                /// </summary>
                public const string EventType = nameof(EventType);

                /// <summary>
                ///     The translatable object key attribute of HoldTime property
                /// </summary>
                public const string HoldTime = nameof(HoldTime);

                /// <summary>
                ///     The translatable object key attribute of Source property
                /// </summary>
                public const string Source = nameof(Source);
            }

            /// <summary>
            ///     The translatable object value attribute of gesture trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Click property
                /// </summary>
                public const string Click = nameof(Click);

                /// <summary>
                ///     The translatable object value attribute of DoubleClick property
                /// </summary>
                public const string DoubleClick = nameof(DoubleClick);

                /// <summary>
                ///     The translatable object value attribute of Hold property
                /// </summary>
                public const string Hold = nameof(Hold);

                /// <summary>
                ///     The translatable object value attribute of MouseEnter property
                /// </summary>
                public const string MouseEnter = nameof(MouseEnter);

                /// <summary>
                ///     The translatable object value attribute of MouseLeave property
                /// </summary>
                public const string MouseLeave = nameof(MouseLeave);

                /// <summary>
                ///     The translatable object value attribute of Press property
                /// </summary>
                public const string Press = nameof(Press);

                /// <summary>
                ///     The translatable object value attribute of Release property
                /// </summary>
                public const string Release = nameof(Release);

                /// <summary>
                ///     The translatable object value attribute of RightClick property
                /// </summary>
                public const string RightClick = nameof(RightClick);

                /// <summary>
                ///     The translatable object value attribute of RightDoubleClick property
                /// </summary>
                public const string RightDoubleClick = nameof(RightDoubleClick);

                /// <summary>
                ///     The translatable object value attribute of RightHold property
                /// </summary>
                public const string RightHold = nameof(RightHold);

                /// <summary>
                ///     The translatable object value attribute of RightPress property
                /// </summary>
                public const string RightPress = nameof(RightPress);

                /// <summary>
                ///     The translatable object value attribute of RightRelease property
                /// </summary>
                public const string RightRelease = nameof(RightRelease);

                /// <summary>
                ///     The translatable object value attribute of pointdevice gesture trigger
                /// </summary>
                public const string TypeName = "Gesture";
            }
        }

        /// <summary>
        ///     Define property name of GlobalAction script
        /// </summary>
        public static class GlobalAction
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of BTScript property
                /// </summary>
                public const string BTScript = nameof(BTScript);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of GlobalAction script function name
                /// </summary>
                public const string TypeName = "GlobalAction";
            }
        }

        /// <summary>
        ///     Define property name of GlobalActionContainer script
        /// </summary>
        public static class GlobalActionContainer
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Value property
                /// </summary>
                public const string Value = nameof(Value);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of GlobalActionContainer script function name
                /// </summary>
                public const string TypeName = "GlobalActionContainer";
            }
        }

        /// <summary>
        ///     Define keys of If script function
        /// </summary>
        public static class If
        {
            /// <summary>
            ///     Material name keys of If script function
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Condition property
                /// </summary>
                public const string Condition = nameof(Condition);

                /// <summary>
                ///     The translatable object key attribute of Statements property
                /// </summary>
                public const string Statements = nameof(Statements);
            }

            /// <summary>
            ///     Define values of If script function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of If script function name
                /// </summary>
                public const string TypeName = "If";
            }
        }


        /// <summary>
        ///     Define keys of IfElse script function
        /// </summary>
        public static class IfElse
        {
            /// <summary>
            ///     Material name keys of IfElse script function
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Condition property
                /// </summary>
                public const string Condition = nameof(Condition);

                /// <summary>
                ///     The translatable object key attribute of Statements1 property
                /// </summary>
                public const string Statements1 = nameof(Statements1);

                /// <summary>
                ///     The translatable object key attribute of Statements2 property
                /// </summary>
                public const string Statements2 = nameof(Statements2);
            }

            /// <summary>
            ///     Define values of IfElse script function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of IfElse script function name
                /// </summary>
                public const string TypeName = "IfElse";
            }
        }

        /// <summary>
        ///     Define properties name of Inactivity trigger
        /// </summary>
        public static class InactivityTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of Inactivity Timeout trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of time property
                /// </summary>
                public const string Time = nameof(Time);
            }
        }

        /// <summary>
        ///     Define property name of InitializeVariable script function
        /// </summary>
        public static class InitializeVariableOperator
        {
            /// <summary>
            ///     Define values of InitializeVariable script function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of InitializeVariable script function name
                /// </summary>
                public const string TypeName = "InitializeVariable";
            }
        }

        /// <summary>
        ///     Define property name of InternalStorageOperator script function
        /// </summary>
        public static class InternalStorageOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of a Internal Storage script function name
                /// </summary>
                public const string TypeName = "InternalStorage";
            }
        }

        /// <summary>
        ///     Define structure present Keypadvisibility change
        /// </summary>
        public static class KeypadTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of Keypad trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of EventType property
                /// </summary>
                public const string EventType = nameof(EventType);
            }

            /// <summary>
            ///     The translatable object value attribute of keypad trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Hidden event
                /// </summary>
                public const string Hidden = nameof(Hidden);

                /// <summary>
                ///     The translatable object value attribute of Shown event
                /// </summary>
                public const string Shown = "Show";

                /// <summary>
                ///     The translatable object value attribute of Keypad trigger
                /// </summary>
                public const string TypeName = "Keypad";
            }
        }

        /// <summary>
        ///     Define property name of LanguageChange script function
        /// </summary>
        public static class LanguageChangeOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of LanguageChange script function name
                /// </summary>
                public const string TypeName = "LanguageChange";
            }
        }

        /// <summary>
        ///     Define property name of launch application script
        /// </summary>
        public static class LaunchApplicationOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of AlwaysOnTop property
                /// </summary>
                public const string AlwaysOnTop = nameof(AlwaysOnTop);

                /// <summary>
                ///     The translatable object key attribute of ExePath property
                /// </summary>
                public const string ExePath = nameof(ExePath);

                /// <summary>
                ///     The translatable object key attribute of FindWholeWindow property
                /// </summary>
                public const string FindWholeWindow = nameof(FindWholeWindow);

                /// <summary>
                ///     The translatable object key attribute of LocationOnDesktop property
                /// </summary>
                public const string LocationOnDesktop = nameof(LocationOnDesktop);

                /// <summary>
                ///     The translatable object key attribute of Parameter property
                /// </summary>
                public const string Parameter = nameof(Parameter);

                /// <summary>
                ///     The translatable object key attribute of PreventMultiInstance property
                /// </summary>
                public const string PreventMultipleInstance = "PreventMultiInstance";

                /// <summary>
                ///     The translatable object key attribute of WindowHeight property
                /// </summary>
                public const string WindowHeight = nameof(WindowHeight);

                /// <summary>
                ///     The translatable object key attribute of WindowTitle property
                /// </summary>
                public const string WindowTitle = nameof(WindowTitle);

                /// <summary>
                ///     The translatable object key attribute of WindowWidth property
                /// </summary>
                public const string WindowWidth = nameof(WindowWidth);

                /// <summary>
                ///     The translatable object key attribute of XCoordinate property
                /// </summary>
                public const string XCoordinate = nameof(XCoordinate);

                /// <summary>
                ///     The translatable object key attribute of YCoordinate property
                /// </summary>
                public const string YCoordinate = nameof(YCoordinate);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of LaunchApplication script function name
                /// </summary>
                public const string TypeName = "LaunchApplication";
            }
        }

        /// <summary>
        ///     Define property names of LaunchControlPanel script function
        /// </summary>
        public static class LaunchControlPanelOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of LaunchControlPanel script function name
                /// </summary>
                public const string TypeName = "LaunchControlPanel";
            }
        }

        /// <summary>
        ///     Define property names of LogCustomMessage script function
        /// </summary>
        public static class LogCustomMessageOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of LogCustomMessage script function name
                /// </summary>
                public const string TypeName = "LogCustomMessage";
            }
        }

        /// <summary>
        ///     Define structure present LowSpaceInternalStorage trigger
        /// </summary>
        public static class LowSpaceInternalTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of LowSpaceInternalStorage trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Space property
                /// </summary>
                public const string Space = nameof(Space);

                /// <summary>
                ///     The translatable object key attribute of Storage property
                /// </summary>
                public const string Storage = nameof(Storage);
            }

            /// <summary>
            ///     The translatable object value attribute of Storage and LocalStorage property
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Storage property
                /// </summary>
                public const string LocalStorage = nameof(LocalStorage);
            }
        }

        /// <summary>
        ///     Define property names of math expression
        /// </summary>
        public static class MathExpression
        {
            /// <summary>
            ///     Property names of math expression key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of ExpressionType property
                /// </summary>
                public const string ExpressionType = nameof(ExpressionType);

                /// <summary>
                ///     The translatable object key attribute of Left property
                /// </summary>
                public const string Left = nameof(Left);

                /// <summary>
                ///     The translatable object key attribute of Right property
                /// </summary>
                public const string Right = nameof(Right);
            }

            /// <summary>
            ///     Define property values of math expression
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of MathExpression script function name
                /// </summary>
                public const string TypeName = "MathExpression";
            }
        }

        /// <summary>
        ///     Define property name of named constant script operator
        /// </summary>
        public static class NamedConstant
        {
            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of NamedConstantType property
                /// </summary>
                public const string NamedConstantType = nameof(NamedConstantType);
            }

            /// <summary>
            ///     Property values of operator key, values
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Request from recipe group to recipe
                /// </summary>
                public const string FromData = "___FromData___";

                /// <summary>
                ///     The translatable object value attribute of Napier's constant
                /// </summary>
                public const string Napier_S_Constant = "_Math_Napier";

                /// <summary>
                ///     The translatable object value attribute of Pi
                /// </summary>
                public const string PI = "_Math_PI";

                /// <summary>
                ///     The translatable object value attribute of Random
                /// </summary>
                public const string Random = "_Math_Random";

                /// <summary>
                ///     The translatable object value attribute of Request to recipe from recipe group
                /// </summary>
                public const string ToData = "___ToData___";

                /// <summary>
                ///     The translatable object value attribute of Named constant operator name
                /// </summary>
                public const string TypeName = "NamedConstant";
            }
        }

        /// <summary>
        ///     Define property name of NextPrevious script function
        /// </summary>
        public static class NextPreviousOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Next script function name
                /// </summary>
                public const string Next = "Next";

                /// <summary>
                ///     The translatable object value attribute of Previous script function name
                /// </summary>
                public const string Previous = "Previous";
            }
        }

        /// <summary>
        ///     Define property name of object variable change trigger
        /// </summary>
        public static class ObjectVariableChangeTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of ObjectVariableChange trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of Property property
                /// </summary>
                public const string Property = nameof(Property);

                /// <summary>
                ///     The translatable object key attribute of Target property
                /// </summary>
                public const string Target = nameof(Target);
            }

            /// <summary>
            ///     The translatable object value attribute of ObjectVariableChange trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of ObjectVariableChange trigger name
                /// </summary>
                public const string TypeName = "ObjectVariableChange";
            }
        }

        /// <summary>
        ///     Define property name of OneLineFreehand script function
        /// </summary>
        public static class OneLineFreehand
        {
            /// <summary>
            ///     Property value names of line type select operation
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of one line freehand operation
                /// </summary>
                public const string TypeName = "OneLineFreehand";
            }
        }

        /// <summary>
        ///     Define property name of operation result trigger
        /// </summary>
        public static class OperationResult
        {
            /// <summary>
            ///     Define properties of OperationResult trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of Variable property
                /// </summary>
                public const string Variable = nameof(Variable);
            }

            /// <summary>
            ///     Define properties of OperationResult trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     Property values of OperationResult trigger
                /// </summary>
                public const string TypeName = "OperationResult";
            }
        }

        /// <summary>
        ///     Define keys/values of operator
        /// </summary>
        public static class Operator
        {
            /// <summary>
            ///     Material name keys of operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of BoolOperationType property
                /// </summary>
                public const string BoolOperationType = nameof(BoolOperationType);

                /// <summary>
                ///     The translatable object key attribute of Destination property
                /// </summary>
                public const string Destination = nameof(Destination);

                /// <summary>
                ///     The translatable object key attribute of OperatorName property
                /// </summary>
                public const string OperatorName = nameof(OperatorName);

                /// <summary>
                ///     The translatable object key attribute of Source property
                /// </summary>
                public const string Source = nameof(Source);

                /// <summary>
                ///     The translatable object key attribute of WhenOver property
                /// </summary>
                public const string WhenOver = nameof(WhenOver);
            }

            /// <summary>
            ///     Define values of operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Add property
                /// </summary>
                public const string Add = "Add";

                /// <summary>
                ///     The translatable object value attribute of AddTo property
                /// </summary>
                public const string AddTo = "AddTo";

                /// <summary>
                ///     The translatable object value attribute of And property
                /// </summary>
                public const string And = "And";

                /// <summary>
                ///     The translatable object value attribute of AndTo property
                /// </summary>
                public const string AndTo = "AndTo";

                /// <summary>
                ///     The translatable object value attribute of BitToggle property
                /// </summary>
                public const string BitToggle = "BitToggle";

                /// <summary>
                ///     The translatable object value attribute of BoolReset property
                /// </summary>
                public const string BoolReset = "BoolReset";

                /// <summary>
                ///     The translatable object value attribute of BoolSet property
                /// </summary>
                public const string BoolSet = "BoolSet";

                /// <summary>
                ///     The translatable object value attribute of Toggle property
                /// </summary>
                public const string BoolToggle = "BoolToggle";

                /// <summary>
                ///     The translatable object value attribute of Comparison property
                /// </summary>
                public const string Comparison = "Comparison";

                /// <summary>
                ///     The translatable object value attribute of Concatenation property
                /// </summary>
                public const string Concatenation = "Concatenation";

                /// <summary>
                ///     The translatable object value attribute of Div property
                /// </summary>
                public const string Div = "Div";

                /// <summary>
                ///     The translatable object value attribute of DivTo property
                /// </summary>
                public const string DivTo = "DivTo";

                /// <summary>
                ///     The translatable object value attribute of Exp property
                /// </summary>
                public const string Exp = "Exp";

                /// <summary>
                ///     The translatable object value attribute of LS property
                /// </summary>
                public const string LeftShift = "<<";

                /// <summary>
                ///     The translatable object value attribute of LogicalCondition Operator name
                /// </summary>
                public const string LogicalCondition = "LogicalCondition";

                /// <summary>
                ///     The translatable object value attribute of Loop property
                /// </summary>
                public const string Loop = "Loop";

                /// <summary>
                ///     The translatable object value attribute of Mod property
                /// </summary>
                public const string Mod = "Mod";

                /// <summary>
                ///     The translatable object value attribute of Mul property
                /// </summary>
                public const string Mul = "Mul";

                /// <summary>
                ///     The translatable object value attribute of MulTo property
                /// </summary>
                public const string MulTo = "MulTo";

                /// <summary>
                ///     The translatable object value attribute of Nand property
                /// </summary>
                public const string Nand = "Nand";

                /// <summary>
                ///     The translatable object value attribute of NandTo property
                /// </summary>
                public const string NandTo = "NandTo";

                /// <summary>
                ///     The translatable object value attribute of Nor property
                /// </summary>
                public const string Nor = "Nor";

                /// <summary>
                ///     The translatable object value attribute of NorTo property
                /// </summary>
                public const string NorTo = "NorTo";

                /// <summary>
                ///     The translatable object value attribute of Not property
                /// </summary>
                public const string Not = "Not";

                /// <summary>
                ///     The translatable object value attribute of Or property
                /// </summary>
                public const string Or = "Or";

                /// <summary>
                ///     The translatable object value attribute of OrTo property
                /// </summary>
                public const string OrTo = "OrTo";

                /// <summary>
                ///     The translatable object value attribute of RS property
                /// </summary>
                public const string RightShift = ">>";

                /// <summary>
                ///     The translatable object value attribute of Set property
                /// </summary>
                public const string Set = "Set";

                /// <summary>
                ///     The translatable object value attribute of Stop property
                /// </summary>
                public const string Stop = "Stop";

                /// <summary>
                ///     The translatable object value attribute of StringAddTo property
                /// </summary>
                public const string StringAddTo = "StringAddTo";

                /// <summary>
                ///     The translatable object value attribute of StringSet property
                /// </summary>
                public const string StringSet = "StringSet";

                /// <summary>
                ///     The translatable object value attribute of Sub property
                /// </summary>
                public const string Sub = "Sub";

                /// <summary>
                ///     The translatable object value attribute of SubTo property
                /// </summary>
                public const string SubTo = "SubTo";

                /// <summary>
                ///     The translatable object value attribute of URS property
                /// </summary>
                public const string UnsignedRightShift = ">>>";

                /// <summary>
                ///     The translatable object value attribute of Xor property
                /// </summary>
                public const string Xor = "Xor";

                /// <summary>
                ///     The translatable object value attribute of XorTo property
                /// </summary>
                public const string XorTo = "XorTo";
            }
        }

        /// <summary>
        ///     Define structure present Periodic Event
        /// </summary>
        public static class PeriodicTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of periodic trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of Period property
                /// </summary>
                public const string Period = nameof(Period);

                /// <summary>
                ///     The translatable object key attribute of unit property
                /// </summary>
                public const string Unit = nameof(Unit);
            }

            /// <summary>
            ///     The translatable object value attribute of periodic trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of periodic trigger name
                /// </summary>
                public const string TypeName = "Periodic";
            }
        }

        /// <summary>
        ///     Define properties name of phyiscal key trigger
        /// </summary>
        public static class PhysicalKeyTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of Physical Key trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event Type property
                /// </summary>
                public const string EventType = nameof(EventType);

                /// <summary>
                ///     The translatable object key attribute of Physical Key property
                /// </summary>
                public const string PhysicalKey = nameof(PhysicalKey);
            }
        }

        /// <summary>
        ///     Define structure present Physical Led
        /// </summary>
        public static class PhysicalLedOperator
        {
            /// <summary>
            ///     Property keys of physical LED operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of EventType property
                /// </summary>
                public const string EventType = nameof(EventType);

                /// <summary>
                ///     The translatable object key attribute of PhysicalLED property
                /// </summary>
                public const string PhysicalLed = "PhysicalLED";
            }

            /// <summary>
            ///     Property value of physical LED operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of physical LED operator name
                /// </summary>
                public const string TypeName = "PhysicalLEDOperator";
            }
        }

        /// <summary>
        ///     Define property name of PictureDisplay Operation
        /// </summary>
        public static class PictureDisplayChangeOperator
        {
            /// <summary>
            ///     Material name keys of PictureDisplayChange operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property.
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of PictureDisplay property
                /// </summary>
                public const string PictureDisplay = nameof(PictureDisplay);
            }

            /// <summary>
            ///     The translatable object value attribute of PictureDisplay property
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Next operation
                /// </summary>
                public const string Next = "Next";

                /// <summary>
                ///     The translatable object value attribute of Previous	operation
                /// </summary>
                public const string Previous = "Previous";

                /// <summary>
                ///     The translatable object value attribute of PictureDisplay script function name
                /// </summary>
                public const string TypeName = "PictureDisplayChange";
            }
        }

        /// <summary>
        ///     Define structure present property object select operator
        /// </summary>
        public static class PropertyObjectSelectOperator
        {
            //========================================
            // Properties
            //========================================

            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of selected object name
                /// </summary>
                public const string SelectedObjectName = nameof(SelectedObjectName);
            }
        }

        /// <summary>
        ///     Define translatable object key name of recipe control variable
        /// </summary>
        public static class RecipeControlVariable
        {
            /// <summary>
            ///     Property key names of recipe control variable
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of ControlId property
                /// </summary>
                public const string ControlId = nameof(ControlId);
            }
        }

        /// <summary>
        ///     Define value of recipe operator
        /// </summary>
        public static class RecipeOperator
        {
            /// <summary>
            ///     Property key names of recipe operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Content property
                /// </summary>
                public const string Content = nameof(Content);

                /// <summary>
                ///     The translatable object key attribute of OperationType property
                /// </summary>
                public const string OperationType = nameof(OperationType);
            }

            /// <summary>
            ///     Property values of recipe operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of All
                /// </summary>
                public const string All = "All";

                /// <summary>
                ///     The translatable object value attribute of Compare
                /// </summary>
                public const string Compare = "Compare";

                /// <summary>
                ///     The translatable object value attribute of Create
                /// </summary>
                public const string Create = "Create";

                /// <summary>
                ///     The translatable object value attribute of Delete
                /// </summary>
                public const string Delete = "Delete";

                /// <summary>
                ///     The translatable object value attribute of Export
                /// </summary>
                public const string Export = "Export";

                /// <summary>
                ///     The translatable object value attribute of Family
                /// </summary>
                public const string Family = "Family";

                /// <summary>
                ///     The translatable object value attribute of Group
                /// </summary>
                public const string Group = "Group";

                /// <summary>
                ///     The translatable object value attribute of Import
                /// </summary>
                public const string Import = "Import";

                /// <summary>
                ///     The translatable object value attribute of Load
                /// </summary>
                public const string Load = "Load";

                /// <summary>
                ///     The translatable object value attribute of Recipe
                /// </summary>
                public const string Recipe = "Recipe";

                /// <summary>
                ///     The translatable object value attribute of Save
                /// </summary>
                public const string Save = "Save";

                /// <summary>
                ///     The translatable object value attribute of Send
                /// </summary>
                public const string Send = "Send";

                /// <summary>
                ///     The translatable object value attribute of Snapshot
                /// </summary>
                public const string Snapshot = "Snapshot";

                /// <summary>
                ///     The translatable object value attribute of Recipe script function name
                /// </summary>
                public const string TypeName = "RecipeOperation";
            }
        }

        /// <summary>
        ///     Define structure present ResultOperationTrigger
        /// </summary>
        public static class ResultOperationTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of ResultOperation Trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Result property
                /// </summary>
                public const string Result = nameof(Result);
            }

            /// <summary>
            ///     Define structure present OperationResult Result type
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object key attribute of OperationResult Trigger Property
                /// </summary>
                public const string Fail = "Fail";

                /// <summary>
                ///     The translatable object key attribute of OperationResult trigger property
                /// </summary>
                public const string Success = "Success";
            }
        }

        /// <summary>
        ///     Define property name of runtime application trigger
        /// </summary>
        public static class RuntimeApplicationTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of RuntimeApplication trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of condition property
                /// </summary>
                public const string Condition = nameof(Condition);
            }

            /// <summary>
            ///     The translatable object value attribute of condition property
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of start condition
                /// </summary>
                public const string Start = "Start";

                /// <summary>
                ///     The translatable object value attribute of stop condition
                /// </summary>
                public const string Stop = "Stop";
            }
        }

        /// <summary>
        ///     Define property name of runtime script function
        /// </summary>
        public static class RuntimeOperator
        {
            /// <summary>
            ///     Property names of operator key, values
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of OperationType property
                /// </summary>
                public const string OperationType = nameof(OperationType);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of a RuntimeApplication script function name
                /// </summary>
                public const string TypeName = "RuntimeApplication";
            }
        }

        /// <summary>
        ///     Define translatable object key attributes for schedule trigger
        /// </summary>
        public static class ScheduleTrigger
        {
            /// <summary>
            ///     Schedule trigger translatable key attributes
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of date
                /// </summary>
                public const string Dates = nameof(Dates);

                /// <summary>
                ///     The translatable object key attribute of hour
                /// </summary>
                public const string Hour = nameof(Hour);

                /// <summary>
                ///     The translatable object key attribute of minute
                /// </summary>
                public const string Minutes = nameof(Minutes);

                /// <summary>
                ///     The translatable object key attribute of month
                /// </summary>
                public const string Months = nameof(Months);

                /// <summary>
                ///     The translatable object key attribute of weekdays
                /// </summary>
                public const string Weeks = nameof(Weeks);
            }
        }

        /// <summary>
        ///     Define property name of ScreenChange operator
        /// </summary>
        public static class ScreenChangeOperator
        {
            /// <summary>
            ///     Material name keys of ScreenChange operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);
            }

            /// <summary>
            ///     The translatable object value attribute of ScreenChange operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     Previous operation
                /// </summary>
                public const string Previous = "Prevoius";

                /// <summary>
                ///     The translatable object value attribute of Screen operation
                /// </summary>
                public const string Screen = "Screen";

                /// <summary>
                ///     The translatable object value attribute of ScreenChange script function name
                /// </summary>
                public const string TypeName = "ScreenChange";
            }
        }

        /// <summary>
        ///     Define property name of content screen trigger
        /// </summary>
        public static class ScreenStatusTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of ScreenStatus script function
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Condition property
                /// </summary>
                public const string Condition = nameof(Condition);
            }

            /// <summary>
            ///     The translatable object value attribute of ContentStatus script function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Active	property
                /// </summary>
                public const string Active = "Active";

                /// <summary>
                ///     The translatable object value attribute of AfterFirstDrawing property
                /// </summary>
                public const string AfterFirstDrawing = "AfterFirstDrawing";

                /// <summary>
                ///     The translatable object value attribute of Inactive property
                /// </summary>
                public const string Inactive = "Inactive";
            }
        }

        /// <summary>
        ///     Define property name of SelfDownload script function
        /// </summary>
        public static class SelfDownloadOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Address property
                /// </summary>
                public const string Address = nameof(Address);

                /// <summary>
                ///     The translatable object key attribute of Directory property
                /// </summary>
                public const string Directory = nameof(Directory);

                /// <summary>
                ///     The translatable object key attribute of Mode property
                /// </summary>
                public const string Mode = nameof(Mode);

                /// <summary>
                ///     The translatable object key attribute of Password property
                /// </summary>
                public const string Password = nameof(Password);

                /// <summary>
                ///     The translatable object key attribute of PortNumber property
                /// </summary>
                public const string PortNumber = nameof(PortNumber);

                /// <summary>
                ///     The translatable object key attribute of UserName property
                /// </summary>
                public const string UserName = "Username";
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of SelfDownload script function name
                /// </summary>
                public const string TypeName = "SelfDownload";
            }
        }

        /// <summary>
        ///     Define translatable object key name of slide frame change operator
        /// </summary>
        public static class SlideFrameChangeOperator
        {
            /// <summary>
            ///     Property key names of slide frame operator
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of SlideFrame property
                /// </summary>
                public const string SlideFrame = nameof(SlideFrame);
            }

            /// <summary>
            ///     Property values of slide frame operator
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Next
                /// </summary>
                public const string Next = "Next";

                /// <summary>
                ///     The translatable object value attribute of Previous
                /// </summary>
                public const string Previous = "Previous";

                /// <summary>
                ///     The translatable object value attribute of SlideFrameChange script function name
                /// </summary>
                public const string TypeName = "SlideFrameChange";
            }
        }

        /// <summary>
        ///     Define property name of Toggle script function
        /// </summary>
        public static class ToggleOperator
        {
            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Toggle script function name
                /// </summary>
                public const string Toggle = "Toggle";
            }
        }

        /// <summary>
        ///     Define property name of TrendGraph script function
        /// </summary>
        public static class TrendGraphOperator
        {
            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of DataPoint property
                /// </summary>
                public const string DataPoint = nameof(DataPoint);

                /// <summary>
                ///     The translatable object key attribute of Frequency property
                /// </summary>
                public const string Frequency = nameof(Frequency);

                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of TrendGraph property
                /// </summary>
                public const string TrendGraph = nameof(TrendGraph);

                /// <summary>
                ///     The translatable object key attribute of Unit property
                /// </summary>
                public const string Unit = nameof(Unit);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Day property
                /// </summary>
                public const string Day = nameof(Day);

                /// <summary>
                ///     The translatable object value attribute of Hour property
                /// </summary>
                public const string Hour = nameof(Hour);

                /// <summary>
                ///     The translatable object value attribute of Minutes property
                /// </summary>
                public const string Minutes = nameof(Minutes);

                /// <summary>
                ///     The translatable object value attribute of ModeChange property
                /// </summary>
                public const string ModeChange = nameof(ModeChange);

                /// <summary>
                ///     The translatable object value attribute of NewDataPoint method
                /// </summary>
                public const string NewDataPoint = nameof(NewDataPoint);

                /// <summary>
                ///     The translatable object value attribute of NewTime method
                /// </summary>
                public const string NewTime = nameof(NewTime);

                /// <summary>
                ///     The translatable object value attribute of PastDataPoint method
                /// </summary>
                public const string PastDataPoint = nameof(PastDataPoint);

                /// <summary>
                ///     The translatable object value attribute of PastTime method
                /// </summary>
                public const string PastTime = nameof(PastTime);

                /// <summary>
                ///     The translatable object value attribute of Second property
                /// </summary>
                public const string Second = nameof(Second);

                /// <summary>
                ///     The translatable object value attribute of TrendGraph script function name
                /// </summary>
                public const string TypeName = "TrendGraph";
            }
        }

        /// <summary>
        ///     Define property name of script trigger
        /// </summary>
        public static class Trigger
        {
            /// <summary>
            ///     The translatable object key attribute of ScriptGlobal trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of ScriptName property
                /// </summary>
                public const string ScriptName = nameof(ScriptName);

                /// <summary>
                ///     The translatable object key attribute of Target property
                /// </summary>
                public const string Target = nameof(Target);
            }
        }

        /// <summary>
        ///     Define structure present UserInputTriggerVisibility change
        /// </summary>
        public static class UserInputTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of UserInput trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of EventType property
                /// </summary>
                public const string EventType = nameof(EventType);
            }

            /// <summary>
            ///     The translatable object value attribute of UserInput trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Enter property
                /// </summary>
                public const string Enter = nameof(Enter);

                /// <summary>
                ///     The translatable object value attribute of UserInput trigger name
                /// </summary>
                public const string TypeName = "UserInput";
            }
        }

        /// <summary>
        ///     Define properties name of value change trigger
        /// </summary>
        public static class ValueChangeTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of ValueChange trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Hold Delay Value property
                /// </summary>
                public const string HoldDelayValue = nameof(HoldDelayValue);

                /// <summary>
                ///     The translatable object key attribute of Hold Delay property
                /// </summary>
                public const string IsHoldDelay = nameof(IsHoldDelay);
            }
        }

        /// <summary>
        ///     Define property name of variable script function
        /// </summary>
        public static class Variable
        {
            /// <summary>
            ///     The translatable object key attribute of Variable value
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Hide Object name property
                /// </summary>
                public const string HideObjectName = "HideObjectName";

                /// <summary>
                ///     The translatable object key attribute of Id property
                /// </summary>
                public const string Id = nameof(Id);

                /// <summary>
                ///     The translatable object key attribute of Indirect property
                /// </summary>
                public const string Indirect = nameof(Indirect);

                /// <summary>
                ///     The translatable object key attribute of Property name
                /// </summary>
                public const string Property = nameof(Property);

                /// <summary>
                ///     The translatable object key attribute of TargetIsCurrentScreen property
                /// </summary>
                public const string TargetIsCurrentScreen = nameof(TargetIsCurrentScreen);

                /// <summary>
                ///     The translatable object key attribute of TargetNode property
                /// </summary>
                public const string TargetNode = nameof(TargetNode);

                /// <summary>
                ///     The translatable object key attribute of TargetType property
                /// </summary>
                public const string TargetType = nameof(TargetType);
            }

            /// <summary>
            ///     The translatable object value attribute of variable script function
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Alarm variable script function type name
                /// </summary>
                public const string Alarm = "Alarm";

                /// <summary>
                ///     The translatable object value attribute of Alarm group script function type name
                /// </summary>
                public const string AlarmGroup = "AlarmGroup";

                /// <summary>
                ///     The translatable object value attribute of Data Logging variable script function type name
                /// </summary>
                public const string DataLogging = "DataLogging";

                /// <summary>
                ///     The translatable object value attribute of Operation Log variable script function type name
                /// </summary>
                public const string OperationLog = "OperationLog";

                /// <summary>
                ///     The translatable object value attribute of Operation Log .FolderName script function type name
                /// </summary>
                public const string OperationLogFolderName = ".FolderName";

                /// <summary>
                ///     The translatable object value attribute of Operation Log .OutputFolderName script function type name
                /// </summary>
                public const string OperationLogOutputFolderName = ".OutputFolderName";

                /// <summary>
                ///     The translatable object value attribute of recipe variable script function type name
                /// </summary>
                public const string Recipe = "Recipe";

                /// <summary>
                ///     The translatable object value attribute of recipe control variable script function type name
                /// </summary>
                public const string RecipeControl = "RecipeControl";

                /// <summary>
                ///     The translatable object value attribute of ScreenObject variable script function type name
                /// </summary>
                public const string ScreenObject = "ScreenObject";

                /// <summary>
                ///     The translatable object value attribute of Target configurations variable script function name
                /// </summary>
                public const string TargetConfigurations = "TargetConfigurations";

                /// <summary>
                ///     The translatable object value attribute of Dynamic variable script function type name
                /// </summary>
                public const string TypeName = "Dynamic";

                /// <summary>
                ///     The translatable object value attribute of Variable variable script function name
                /// </summary>
                public const string Variable = "Variable";
            }

            /// <summary>
            ///     Define keys/values of variable
            /// </summary>
            public static class Variables
            {
                /// <summary>
                ///     Material name keys of variable
                /// </summary>
                public static class Keys
                {
                    /// <summary>
                    ///     The translatable object key attribute of Expression property
                    /// </summary>
                    public const string Expression = "Expression";

                    /// <summary>
                    ///     The translatable object key attribute of Variable type
                    /// </summary>
                    public const string ObjectType = "ObjectType";

                    /// <summary>
                    ///     The translatable object key attribute of Variable type Identifier/Value/Property/ElementAccess/SimpleMemberAccess
                    /// </summary>
                    public const string Type = "Type";
                }

                /// <summary>
                ///     Define values of variable
                /// </summary>
                public static class Values
                {
                    /// <summary>
                    ///     The translatable object key attribute of ElementAccess variable script function name
                    /// </summary>
                    public const string ElementAccessExpression = "ElementAccessExpression";

                    /// <summary>
                    ///     The translatable object key attribute of Identifier property of variable script function name
                    /// </summary>
                    public const string IdentifierName = "IdentifierName";

                    /// <summary>
                    ///     The translatable object key attribute of Property constant script function name
                    /// </summary>
                    public const string Property = "Property";

                    /// <summary>
                    ///     The translatable object key attribute of SimpleMemberAccess variable script function name
                    /// </summary>
                    public const string SimpleMemberAccessExpression = "SimpleMemberAccessExpression";

                    /// <summary>
                    ///     The translatable object key attribute of Value variable script function name
                    /// </summary>
                    public const string Value = "Value";
                }
            }
        }

        /// <summary>
        ///     Define structure present VariableUserInputChange trigger
        /// </summary>
        public static class VariableUserInputChangeTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of VariableUserInputChange trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of Property property
                /// </summary>
                public const string Property = nameof(Property);

                /// <summary>
                ///     The translatable object key attribute of Target property
                /// </summary>
                public const string Target = nameof(Target);
            }

            /// <summary>
            ///     Define structure present VariableUserInputChange trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of VariableUserInputChange trigger name
                /// </summary>
                public const string TypeName = "VariableUserInputChange";
            }
        }

        /// <summary>
        ///     Define structure present VariableVariableChange trigger
        /// </summary>
        public static class VariableVariableChangeTrigger
        {
            /// <summary>
            ///     The translatable object key attribute of VariableVariableChange trigger
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Event property
                /// </summary>
                public const string Event = nameof(Event);

                /// <summary>
                ///     The translatable object key attribute of Property property
                /// </summary>
                public const string Property = nameof(Property);

                /// <summary>
                ///     The translatable object key attribute of Target property
                /// </summary>
                public const string Target = nameof(Target);
            }

            /// <summary>
            ///     The translatable object value attribute of VariableVariableChange trigger
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of VariableVariableChange trigger name
                /// </summary>
                public const string TypeName = "VariableVariableChange";
            }
        }

        /// <summary>
        ///     Define property name of WebBrowser script function
        /// </summary>
        public static class WebBrowserOperator
        {
            /// <summary>
            ///     Func name of script function
            /// </summary>
            public const string Func = Values.TypeName;

            /// <summary>
            ///     Property names of operator key
            /// </summary>
            public static class Keys
            {
                /// <summary>
                ///     The translatable object key attribute of Operation property
                /// </summary>
                public const string Operation = nameof(Operation);

                /// <summary>
                ///     The translatable object key attribute of WebBrowser property
                /// </summary>
                public const string WebBrowser = nameof(WebBrowser);
            }

            /// <summary>
            ///     Property values of operator key
            /// </summary>
            public static class Values
            {
                /// <summary>
                ///     The translatable object value attribute of Back script function name
                /// </summary>
                public const string Back = nameof(Back);

                /// <summary>
                ///     The translatable object value attribute of Forward script function name
                /// </summary>
                public const string Forward = nameof(Forward);

                /// <summary>
                ///     The translatable object value attribute of Home script function name
                /// </summary>
                public const string Home = nameof(Home);

                /// <summary>
                ///     The translatable object value attribute of Refresh script function name
                /// </summary>
                public const string Refresh = nameof(Refresh);

                /// <summary>
                ///     The translatable object value attribute of WebBrowser script function name
                /// </summary>
                public const string TypeName = "WebBrowser";
            }
        }
    }
}
