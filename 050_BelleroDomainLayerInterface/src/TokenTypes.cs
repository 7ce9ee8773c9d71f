using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Token kinds for global actions, triggers, operands and math functions. Values are implicit
    /// and follow declaration order, so new members go at the end, as the later additions do, to
    /// keep stored numbers stable.
    /// </summary>
    public enum TokenTypes
    {
        Option,
        AssignmentOperator,
        AddOperator,
        SubOperator,
        MulOperator,
        DivOperator,
        AndOperator,
        OrOperator,
        XorOperator,
        NandOperator,
        NorOperator,
        ArrayCopyOperator,
        ArraySetOperator,
        ToggleOperator,
        ContentChangeOperator,
        NextOperator,
        PreviousOperator,
        AlarmSummaryOperator,
        AlarmGroupOperator,
        CancelOperator,
        ColorBlinkOperator,
        CancelBlinkOperator,
        RuntimeApplicationOperator,
        BeepOperator,
        InitializeVariableOperator,
        RecipeOperator,
        ScreenChangeOperator,
        ExportDataLoggingOperator,
        DataLoggingOperator,
        TrendGraphOperator,
        ExternalDeviceOperator,
        DelayOperator,
        DriverTalvizaOperator,
        ChangePictureDisplayOperator,
        ChangeSlideFrameOperator,
        ArrayOperator,
        DataDisplayOperator,
        PCApplicationOperator,
        LaunchControlPanelOperator,
        SecurityOperator,
        LanguageChangeOperator,
        ExportOperationLogOperator,
        LogCustomMessageOperator,
        ClearOperationLogOperator,
        DebugPrintOperator,
        CallFunctionOperator,
        If,
        IfElse,
        IfElseStatements,
        IfDo,
        Constant,
        VariableVariable,
        TargetConfigurationsVariable,
        AlarmGroupVariable,
        AlarmVariable,
        OperationLogVariable,
        RecipeVariable,
        RecipeControlVariable,
        DataLoggingVariable,
        ScreenObjectVariable,
        /// <summary>
        /// PI and Napier_S_Constant are constant operands, not operators.
        /// </summary>
        PI,
        Napier_S_Constant,
        GlobalAction,
        GlobalActionContainer,
        ValueChangeTrigger,
        ConditionTrigger,
        ContentStatusTrigger,
        ScreenStatusTrigger,
        ObjectVariableChangeTrigger,
        VariableVariableChangeTrigger,
        VariableUserInputChangeTrigger,
        UserInputTrigger,
        KeypadTrigger,
        GestureTrigger,
        PeriodicTrigger,
        ResultOperationTrigger,
        RuntimeApplicationTrigger,
        AlarmOccurrenceTrigger,
        InactivityTrigger,
        AlarmStatusChangeTrigger,
        ScheduleYearlyTrigger,
        ScheduleMonthlyTrigger,
        ScheduleWeeklyTrigger,
        ScheduleDailyTrigger,
        ScheduleHourlyTrigger,
        ExternalDeviceLowSpaceTrigger,
        /// <summary>
        /// ModOperator and the entries after it were appended after the trigger kinds instead of
        /// grouped with the other operators, which keeps every earlier ordinal unchanged.
        /// </summary>
        ModOperator,
        ExpOperator,
        CompoundStatements,
        OneLineFreehand,
        WebBrowser,
        BlockTrendOperator,
        NumericAssignmentOperator,
        BoolAssignmentOperator,
        StringAssignmentOperator,
        BitToggleOperator,
        LeftShiftOperator,
        RightShiftOperator,
        UnsignedRightShiftOperator,
        ComparisonOperator,
        LogicalConditionOperator,
        NotOperator,
        OperationResult,
        Abs,
        Acos,
        Asin,
        Atan, 
        Atan2,
        Ceil,
        Cos,
        Exp,
        Floor,
        IEEEremainder,
        Log,
        Max,
        Min,
        Pow,
        Random,
        FromData,
        ToData,
        Rint,
        Round,
        Sin,
        Sqrt,
        Tan,
        SelfDownload,
        PhysicalKeyTrigger,
        PhysicalLedOperator,
        Cast,
        RightGestureTrigger,
        HoverGestureTrigger,
        FileManagement,
        LowSpaceInternalTrigger,
        InternalStorageOperator,
        ExportAlarmDataOperator,
        Integral,
        NamedConstant,

        /// <summary>
        /// The value kind of an assignment's target, when it is neither bool nor string.
        /// </summary>
        Unknown,
        Bool,
        String,

        /// <summary>
        /// The root that a trigger's tokens hang under before its kind is known.
        /// </summary>
        Trigger,

        /// <summary>
        /// Binary operators typed by their operands, and the array index.
        /// </summary>
        IntOperatorToken,
        ShortOperatorToken,
        FloatOperatorToken,
        DoubleOperatorToken,
        TimeOperatorToken,
        ArrayIndexToken,
        IntArrayOperatorToken,
        ShortArrayOperatorToken,
        FloatArrayOperatorToken,
        DoubleArrayOperatorToken,
        TimeArrayOperatorToken,

        /// <summary>
        /// Named constants by the kind of their value.
        /// </summary>
        NamedIntConstantToken,
        NamedDoubleConstantToken,
        NamedDoubleConstantTagToken,

        /// <summary>
        /// An empty token that only holds children.
        /// </summary>
        ContainerToken,

        /// <summary>
        /// Math functions without a name above: the sign and the logarithm to a base.
        /// </summary>
        MathExpressionSignToken,
        MathExpressionLogBsToken,

        /// <summary>
        /// Unary nodes of a math expression: sign, negation, not, grouping and a shown name.
        /// </summary>
        POSITIVE,
        NEGATIVE,
        NOT,
        GROUP,
        DISPLAYNAME,
        /// <summary>
        /// The base-10 logarithm, beside Log.
        /// </summary>
        Log10,
        /// <summary>A value expression among an action's operands (the code generator collects them).</summary>
        VALUE_EXPRESSION,
        /// <summary>An action that runs a script on its own thread (the Lua "Thread" object).</summary>
        TOKEN_MULTI_THREAD_ACTION,
        /// <summary>A call of the panel's KE API (the Lua "KEApi" object).</summary>
        TOKEN_KE_API_FUNCTION,
        /// <summary>A gesture on a custom object.</summary>
        CustomObjectGesture,
        /// <summary>Timer triggers: a variable's value changed, a recipe or table was updated, a time arrived, an idle timeout was renewed.</summary>
        TimerValueChange,
        TimerRecipeChange,
        TimerTableChange,
        TimerAccurateTime,
        TimerTimeToHourMinute,
        TimerTimeToHourMinuteSecond,
        TimerAccurateDayOfWeek,
        TimerAccurateTimeToHourMinutesec,
        TimerIdleUpdate
    }
}
