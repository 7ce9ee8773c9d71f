/*
 * Carries one imported variable record as a flat set of public string fields, with no constructor,
 * properties or logic. Every field holds raw text, so numbers, flags and enumerated values are
 * neither parsed nor checked here. Any field that is never assigned stays null.
 */
namespace Bellero.DomainLayer.Models.Variable
{
    /// <summary>
    /// Callers can set the fields in any order. Two records with equal values are still distinct
    /// objects, because no equality is defined.
    /// </summary>
    public class VariableImportData
    {
        /// <summary>
        /// Address and AddressEnabled are separate strings, so either one can be set while the
        /// other is null.
        /// </summary>
        public string Address;
        public string AddressEnabled;
        public string AlarmGroupId;
        public string AlarmType;
        /// <summary>
        /// The Bind fields and HasBinding below describe a binding, but nothing here requires them
        /// to be set together.
        /// </summary>
        public string BindConverter;
        public string BindDirection;
        public string BindField;
        public string BindIsArray;
        public string BindObject;
        public string BindType;
        public string BindValue;
        public string Comments;
        public string DataSharing;
        public string Dimensions;  // This is used by the Schema to declare the number of dimensions
        public string ElementType;
        public string EnableLog;
        public string FolderName;
        public string HasAlarm;
        public string HasBinding;
        public string HasInputRange;
        /// <summary>
        /// Each threshold level (HiHi, Hi, Lolo and Lo) has the same nine fields: the level itself,
        /// plus alarm group, dead band, message, message mode, parameter, severity, state and
        /// value.
        /// </summary>
        public string HiHiThreshold;
        public string HiHiThresholdAlarmGroup;
        public string HiHiThresholdDeadBand;
        public string HiHiThresholdMessage;
        public string HiHiThresholdMessageMode;
        public string HiHiThresholdParameter;
        public string HiHiThresholdSeverity;
        public string HiHiThresholdState;
        public string HiHiThresholdValue;
        public string HiThreshold;
        public string HiThresholdAlarmGroup;
        public string HiThresholdDeadBand;
        public string HiThresholdMessage;
        public string HiThresholdMessageMode;
        public string HiThresholdParameter;
        public string HiThresholdSeverity;
        public string HiThresholdState;
        public string HiThresholdValue;
        public string InitialValue;
        public string IsMinusIncluded;
        public string LoggingGroup;
        public string LoloThreshold;
        public string LoloThresholdAlarmGroup;
        public string LoloThresholdDeadBand;
        public string LoloThresholdMessage;
        public string LoloThresholdMessageMode;
        public string LoloThresholdParameter;
        public string LoloThresholdSeverity;
        public string LoloThresholdState;
        public string LoloThresholdValue;
        public string LoThreshold;
        public string LoThresholdAlarmGroup;
        public string LoThresholdDeadBand;
        public string LoThresholdMessage;
        public string LoThresholdMessageMode;
        public string LoThresholdParameter;
        public string LoThresholdSeverity;
        public string LoThresholdState;
        public string LoThresholdValue;
        /// <summary>
        /// Because both values are kept as text, their order is not checked: a MinValue of "10"
        /// with a MaxValue of "5" is accepted.
        /// </summary>
        public string MaxValue;
        public string MinValue;
        public string Name;
        public string NumberOfBytes;
        public string RetentiveEnabled;
        public string RowType;
        public string Source;
        public string StringEncode;
        public string Target;
        /// <summary>
        /// Unlike the per-level sets, these unprefixed threshold fields add a condition and a type,
        /// and they have no dead band or value.
        /// </summary>
        public string ThresholdAlarmGroup;
        public string ThresholdCondition;
        public string ThresholdMessage;
        public string ThresholdMessageMode;
        public string ThresholdParameter;
        public string ThresholdSeverity;
        public string ThresholdState;
        public string ThresholdType;
        public string Type;
        public string VariableLength;
        public string VariableParent;
    }
}
