namespace Bellero.DomainLayer.Interface
{
    // The choices of the TOA (trigger, operator, action) tokens. Each token saves its choice by
    // member name and reads it back with Enum.TryParse, so the names are the stored text.

    /// <summary>
    /// Gestures of the gesture, right gesture and hover triggers.
    /// </summary>
    public enum GestureTypes
    {
        Click,
        Press,
        Release,
        Hold,
        DoubleClick,
        RightClick,
        RightPress,
        RightRelease,
        RightHold,
        RightDoubleClick,
        MouseEnter,
        MouseLeave,
        DoubleTap,
        TouchAndHold,
        TouchAndHoldAsMonentary,
        TouchAndHoldRepeat,
        TouchAndHoldSetRepeat,
        TouchAndHoldToggleRepeat,
        SingleClick,
        Pressed,
        Released,
        EnterHover,
        ExitHover,
        TouchDown,
        TouchUp,
        SwipeLeft,
        SwipeRight
    }

    /// <summary>
    /// Assignment operators: "=", "+=", "-=", "*=", "/=", "&amp;=", "|=", "^=", nand and nor.
    /// The string assignment calls its "=" New.
    /// </summary>
    public enum OperatorNames
    {
        Set,
        AddTo,
        SubTo,
        MulTo,
        DivTo,
        AndTo,
        OrTo,
        XorTo,
        NandTo,
        NorTo,
        New = Set
    }

    /// <summary>
    /// States of a screen or content that its status trigger waits for.
    /// </summary>
    public enum PanelConditionTypes
    {
        Active,
        Inactive,
        AfterFirstDrawing
    }

    public enum FileManagementOperations
    {
        Copy
    }

    public enum FileManagementStorageTypes
    {
        Local,
        External,
        USB,
        SD,
        SDCard,
        Ssd,
        ST6Filesystem
    }

    public enum FileManagementActionsOnConflict
    {
        Ignore
    }

    public enum ExternalDeviceOperations
    {
        Eject,
        Upload,
        Download,
        /// <summary>No valid external device operation (a V30 operation other than upload or eject).</summary>
        Invalid
    }

    public enum InternalStorageOperations
    {
        Upload,
        Download
    }

    public enum KeypadTypes
    {
        Show,
        Hidden
    }

    /// <summary>
    /// "&amp;&amp;" and "||".
    /// </summary>
    public enum LogicalConditionType
    {
        And,
        Or
    }

    /// <summary>
    /// "!" (also called SimpleNot and Not) and "~".
    /// </summary>
    public enum NotType
    {
        LogicalNot,
        Complement,
        SimpleNot = LogicalNot,
        Not = LogicalNot
    }

    public enum OperationResults
    {
        Success,
        Failure
    }

    /// <summary>
    /// Day is 0: the trend graph reads a missing unit as "0".
    /// </summary>
    public enum FrequencyUnits
    {
        Day,
        Hour,
        Minutes,
        Second
    }
}
