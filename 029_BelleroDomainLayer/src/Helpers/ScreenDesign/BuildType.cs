/*
 * Collects type-name constants, each set with nameof so that its value is exactly its own
 * identifier: Bool is "Bool" and UDT_Struct is "UDT_Struct", and renaming a constant changes the
 * text it gives.
 */
namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// The type names that the action editor's blocks and the property system give a value
    /// ("Bool", "IntProperty", "UDT_Struct", ...), beside the variable type names, as
    /// TypeMatchingTable matches them.
    /// </summary>
    public static class BuildType
    {
        /// <summary>
        /// Bool and BoolProperty are two distinct texts, and Int and String are paired with their
        /// Property forms the same way.
        /// </summary>
        public const string Bool = nameof(Bool);
        public const string BoolProperty = nameof(BoolProperty);
        public const string Int = nameof(Int);
        public const string IntProperty = nameof(IntProperty);
        public const string Long = nameof(Long);
        public const string Float = nameof(Float);
        public const string Double = nameof(Double);
        public const string String = nameof(String);
        public const string StringProperty = nameof(StringProperty);
        public const string Color = nameof(Color);
        public const string Brush = nameof(Brush);
        public const string Time = nameof(Time);
        public const string Date = nameof(Date);
        public const string TimeOfDay = nameof(TimeOfDay);
        public const string DateAndTime = nameof(DateAndTime);
        public const string UDT_Struct = nameof(UDT_Struct);
        public const string SINT = nameof(SINT);
        /// <summary>
        /// INT differs from Int only in case, so a comparison that ignores case would take one for
        /// the other.
        /// </summary>
        public const string INT = nameof(INT);
        public const string DINT = nameof(DINT);
        public const string BYTE = nameof(BYTE);
        public const string USINT = nameof(USINT);
        public const string UINT = nameof(UINT);
        public const string WORD = nameof(WORD);
        /// <summary>
        /// Numeric and Decimal are names of their own beside the sized integer names above, and
        /// nothing here groups them.
        /// </summary>
        public const string Numeric = nameof(Numeric);
        public const string Decimal = nameof(Decimal);
        public const string Char = nameof(Char);
        public const string IO = nameof(IO);
        public const string List = nameof(List);
        public const string Object = nameof(Object);
        public const string ComponentProperty = nameof(ComponentProperty);
    }
}
