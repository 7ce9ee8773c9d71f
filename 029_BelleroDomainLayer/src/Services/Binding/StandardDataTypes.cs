using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Binding
{
    /// <summary>
    /// The data type names that the binding maps use as keys: the IEC names that the variables
    /// carry (the VariableTypes member names), and the display types of the text-shown types,
    /// which only these maps use (the type name with its suffix).
    /// </summary>
    public static class StandardDataTypes
    {
        public const string Type_Bool = nameof(VariableTypes.BOOL);
        public const string Type_Sint = nameof(VariableTypes.SINT);
        public const string Type_Int = nameof(VariableTypes.INT);
        public const string Type_Usint = nameof(VariableTypes.USINT);
        public const string Type_Uint = nameof(VariableTypes.UINT);
        public const string Type_Byte = nameof(VariableTypes.BYTE);
        public const string Type_Dint = nameof(VariableTypes.DINT);
        public const string Type_Real = nameof(VariableTypes.REAL);
        public const string Type_Udint = nameof(VariableTypes.UDINT);
        public const string Type_Word = nameof(VariableTypes.WORD);
        public const string Type_Dword = nameof(VariableTypes.DWORD);
        public const string Type_Lint = nameof(VariableTypes.LINT);
        public const string Type_Lreal = nameof(VariableTypes.LREAL);
        public const string Type_Ulint = nameof(VariableTypes.ULINT);
        public const string Type_Lword = nameof(VariableTypes.LWORD);
        public const string Type_String = nameof(VariableTypes.STRING);
        public const string Type_Wstring = nameof(VariableTypes.WSTRING);
        public const string Type_Time = nameof(VariableTypes.TIME);
        public const string Type_Time_of_day = nameof(VariableTypes.TIME_OF_DAY);
        public const string Type_Date = nameof(VariableTypes.DATE);
        public const string Type_Date_and_time = nameof(VariableTypes.DATE_AND_TIME);

        public const string Type_String_Xob = Type_String + "_Xob";
        public const string Type_Wstring_Xob = Type_Wstring + "_Xob";
        public const string Type_Date_String = Type_Date + "_String";
        public const string Type_Time_of_day_String = Type_Time_of_day + "_String";
        public const string Type_Date_and_time_String = Type_Date_and_time + "_String";
    }

    /// <summary>
    /// The names of the graphic objects that the converter maps join to a data type.
    /// </summary>
    internal static class Constants
    {
        public const string NumericUpDown_Std = CommonStrings.NumericDisplay;
        public const string TwoStateBulb_Std = "Lamp";
        public const string HorizontalSlider_Std = "Slider";
    }
}
