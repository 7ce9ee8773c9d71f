/*
 * Header names for import columns, used as keys into a data provider's VariableMapping to find a
 * column's index. Each nameof entry equals its identifier, so renaming a constant changes the
 * header text it matches.
 */
namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    public class RowTypeDefaults
    {
        public const string Comments = nameof(Comments);
        public const string Address = nameof(Address);
        public const string BindConverter = nameof(BindConverter);
        public const string BindDirection = nameof(BindDirection);
        /// <summary>
        /// UpdateBinding imports bindings only when BindType, BindObject and BindField are all
        /// mapped.
        /// </summary>
        public const string BindField = nameof(BindField);
        public const string BindObject = nameof(BindObject);
        public const string BindType = nameof(BindType);
        public const string ChildVariable = nameof(ChildVariable);
        public const string DataSharing = nameof(DataSharing);
        /// <summary>
        /// This entry and TimeOfDay are spelled-out upper-case texts with underscores, not the
        /// member name.
        /// </summary>
        public const string DateAndTime = "DATE_AND_TIME";
        public const string Dimensions = nameof(Dimensions);
        public const string DT = nameof(DT);
        public const string ElementType = nameof(ElementType);
        public const string FolderName = nameof(FolderName);
        public const string InitialValue = nameof(InitialValue);
        /// <summary>
        /// When reading logging groups, VariableImport tries LoggingGroupName first and falls back
        /// to LoggingGroup.
        /// </summary>
        public const string LoggingGroup = nameof(LoggingGroup);
        public const string LoggingGroupName = nameof(LoggingGroupName);
        public const string MaxValue = nameof(MaxValue);
        public const string MinValue = nameof(MinValue);
        /// <summary>
        /// UpdateBinding reads the binding target from this column, and logging import uses it when
        /// VariableName is absent.
        /// </summary>
        public const string Name = nameof(Name);
        public const string NumberOfBytes = nameof(NumberOfBytes);
        public const string RetentiveEnabled = nameof(RetentiveEnabled);
        public const string Source = nameof(Source);
        public const string StructureElement = nameof(StructureElement);
        public const string TimeOfDay = "TIME_OF_DAY";
        public const string TOD = nameof(TOD);
        public const string Type = nameof(Type);
        public const string Variable = nameof(Variable);
        public const string VariableName = nameof(VariableName);
        public const string VariableType = nameof(VariableType);
        public const string Internal = nameof(Internal);
        public const string AddressEnabled = nameof(AddressEnabled);
        public const string VariableLength = nameof(VariableLength);
    }
}
