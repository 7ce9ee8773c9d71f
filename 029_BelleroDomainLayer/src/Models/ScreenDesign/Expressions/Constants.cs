/*
 * Holds each key and name as fixed text, so changing a value here changes every dictionary key and
 * name built from this constant at once.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions
{
    /// <summary>
    /// Keys and names of the source dictionaries that invocation nodes build for the script
    /// generator ("Object", "Method", "Name", ...), and the script objects they address.
    /// </summary>
    internal static class Constants
    {
        public const string OBJECT = "Object";
        public const string METHOD = "Method";
        public const string NAME = "Name";
        public const string PROPERTY = "Property";
        public const string VALUE = "Value";
        /// <summary>
        /// Value1 and Value2 are keys separate from Value, so a lookup under Value finds neither of
        /// them.
        /// </summary>
        public const string VALUE1 = "Value1";
        public const string VALUE2 = "Value2";
        public const string TARGET = "Target";
        /// <summary>
        /// TargetProperty is a single key, distinct from both Target and Property.
        /// </summary>
        public const string TARGETPROPERTY = "TargetProperty";
        /// <summary>
        /// ObjectType and ObjectName likewise stand apart from Object and Name.
        /// </summary>
        public const string OBJECTTYPE = "ObjectType";
        public const string OBJECTNAME = "ObjectName";
        public const string SCRIPTS = "Scripts";
        public const string TALVIZA = "Talviza";
        public const string ETHERNET = "Ethernet";
        public const string BEEPACTION = "BeepAction";
        public const string PATTERN = "Pattern";
        public const string BLINK = "Blink";
        public const string COLOR = "Color";
        public const string SPEED = "Speed";
        /// <summary>
        /// Start and Stop are two separate keys, not one flag with two values.
        /// </summary>
        public const string START = "Start";
        public const string STOP = "Stop";
        public const string OPERATIONLOG = "OperationLog";
        public const string CONTAINER = "Container";
        public const string CHANNELS = "Channels";
        public const string CLEARDRAW = "ClearDraw";
        public const string BOOLSET = "BoolSet";
        public const string RESET = "Reset";
        /// <summary>
        /// The brackets are one-character strings, not char constants.
        /// </summary>
        public const string SQUARE_BRACKET_OPEN = "[";
        public const string SQUARE_BRACKET_CLOSE = "]";
    }
}
