using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.VariableManagement
{
    /// <summary>The elementary data types of variables (IEC 61131-3), and the panel's own color type.</summary>
    public enum VariableTypes
    {
        None = 0,
        BOOL,
        SINT,
        USINT,
        BYTE,
        INT,
        UINT,
        WORD,
        DINT,
        UDINT,
        DWORD,
        LINT,
        ULINT,
        LWORD,
        REAL,
        LREAL,
        STRING,
        WSTRING,
        TIME,
        DATE,
        TIME_OF_DAY,
        DATE_AND_TIME,
        Color,

        /// <summary>A unique identifier (a local variable of a screen can hold one; the local-variable selector offers it for no new variable).</summary>
        Guid,

        /// <summary>A reference to a style of the project (a local variable of a screen can hold one; the text-script editor creates none).</summary>
        StyleReference
    }

    /// <summary>A variable of the project: an elementary value, an array, or a structure of a user-defined type.</summary>
    public class Variable : PropertyObject
    {
        public Variable()
        {
            Type = ObjectType.Variable;
        }

        /// <summary>The name of an elementary type or of a user-defined type.</summary>
        public string DataType { get; set; }

        /// <summary>The bounds of an array ("0..9" or "1..3,1..4"); empty for a single value.</summary>
        public string Dimension { get; set; }

        public bool IsArray { get; set; }

        /// <summary>The folder that holds the variable; null for the root.</summary>
        public Guid? FolderId { get; set; }

        /// <summary>The structure or array variable this one is a member of; null for a variable of its own.</summary>
        public Guid? ParentId { get; set; }

        /// <summary>The topmost variable this one is a member of; null for a variable of its own.</summary>
        public Guid? RootParentId { get; set; }

        /// <summary>The name with those of the variables it is a member of ("Motor.Speed").</summary>
        public string FullName { get; set; }

        /// <summary>The members of a structure or the elements of an array.</summary>
        public new IList<Variable> Children { get; set; } = new List<Variable>();

        protected override IEnumerable<PropertyObject> ChildObjects => Children;

        /// <summary>Where the value comes from: "Internal", or the binding to a device (equipment).</summary>
        public object Source { get; set; }

        public string DeviceAddress { get; set; }

        public object ScanRate { get; set; }

        public object InitialValue { get; set; }

        public string Description { get; set; }

        /// <summary>Whether the data type is an elementary type (not a structure or an array type).</summary>
        public bool IsPrimitiveType => VariableType.IsPrimitiveType(DataType);

        /// <summary>Whether the data type is a user-defined type (a structure or an array type).</summary>
        public bool IsUdtType => !string.IsNullOrEmpty(DataType) && !IsPrimitiveType;

        /// <summary>Whether the data type is a user-defined array type.</summary>
        public bool IsUdtArray { get; set; }

        /// <summary>Whether the data type is a user-defined structure.</summary>
        public bool IsUdtStructure => IsUdtType && !IsUdtArray;

        /// <summary>A variable that an imported symbol file brought; the symbol link owns it.</summary>
        public bool IsSymbolVariable { get; set; }

        public string FolderName { get; set; }

        /// <summary>The place among the variables of its folder (or the members of its parent).</summary>
        public int Order { get; set; }

        /// <summary>The value at run time, or a binding to it.</summary>
        public object Value { get; set; }

        /// <summary>How many elements an array or members a structure has.</summary>
        public int? NoOfElements { get; set; }

        /// <summary>A <see cref="DataSharing"/> value.</summary>
        public int? DataSharing { get; set; }

        /// <summary>The length of a text, in characters.</summary>
        public int? Size { get; set; }

        /// <summary>A text whose length follows its value rather than <see cref="Size"/>.</summary>
        public bool EnableVariableLength { get; set; }

        /// <summary>Whether the value must lie between <see cref="Min"/> and <see cref="Max"/>.</summary>
        public bool? InputRange { get; set; }

        public object Min { get; set; }

        public object Max { get; set; }

        /// <summary>Whether the value is kept over a restart of the panel.</summary>
        public bool? Retentive { get; set; }

        public string Comments { get; set; }

        /// <summary>Whether the elements' device addresses of an array or a structure follow from its own (its base address).</summary>
        public bool BaseAddress { get; set; }
    }

    /// <summary>The property names of the objects, as patches and the property inspector name them.</summary>
    public static class PropertyNames
    {
        public static class Variable
        {
            public const string Name = nameof(VariableManagement.Variable.Name);
            public const string Source = nameof(VariableManagement.Variable.Source);
            public const string DeviceAddress = nameof(VariableManagement.Variable.DeviceAddress);
            public const string ScanRate = nameof(VariableManagement.Variable.ScanRate);
            public const string DataType = nameof(VariableManagement.Variable.DataType);
            public const string BaseAddress = nameof(VariableManagement.Variable.BaseAddress);
            public const string DataSharing = nameof(VariableManagement.Variable.DataSharing);
            public const string IsArray = nameof(VariableManagement.Variable.IsArray);
            public const string Dimension = nameof(VariableManagement.Variable.Dimension);
            public const string InputRange = nameof(VariableManagement.Variable.InputRange);
            public const string Value = nameof(VariableManagement.Variable.Value);
            public const string Size = nameof(VariableManagement.Variable.Size);
            public const string Min = nameof(VariableManagement.Variable.Min);
            public const string Max = nameof(VariableManagement.Variable.Max);
            public const string InitialValue = nameof(VariableManagement.Variable.InitialValue);
            public const string FolderId = nameof(VariableManagement.Variable.FolderId);
        }
    }

    /// <summary>A data type of the project: a user-defined structure, a member of one, or an array type.</summary>
    public class VariableType : PropertyObject
    {
        public VariableType()
        {
            Type = ObjectType.VariableType;
        }

        /// <summary>The names of the elementary types.</summary>
        public static IReadOnlyCollection<string> PrimitiveTypeNames { get; } =
            Enum.GetNames(typeof(VariableTypes)).Where(n => n != nameof(VariableTypes.None)).ToList();

        public static bool IsPrimitiveType(string dataType) => dataType != null && PrimitiveTypeNames.Contains(dataType);

        /// <summary>The structure this type is a member of; null for a type of its own.</summary>
        public Guid? ParentId { get; set; }

        public string DataType { get; set; }

        public string Dimension { get; set; }

        public bool IsArray { get; set; }

        /// <summary>An array type (a user-defined type that is an array) rather than a structure.</summary>
        public bool IsUdtArray { get; set; }

        /// <summary>The type of an array's elements or of a structure's member; "Structure" for a structure itself.</summary>
        public string ElementTypeName
        {
            get => DataType;
            set => DataType = value;
        }

        /// <summary>A structure of its own (not an array type, not a member).</summary>
        public bool IsUdtStructure => ParentId == null && !IsUdtArray;

        /// <summary>A type that an imported symbol file brought; the symbol link owns it.</summary>
        public bool IsSymbolType { get; set; }

        /// <summary>The place among the types (or the members of its structure).</summary>
        public int Order { get; set; }

        public Guid? FolderId { get; set; }

        public string FolderName { get; set; }

        /// <summary>The name of the structure this type is a member of.</summary>
        public string ParentName { get; set; }

        /// <summary>How many members a structure has.</summary>
        public int? NoOfElements { get; set; }

        /// <summary>The members of a structure.</summary>
        public new IList<VariableType> Children { get; set; } = new List<VariableType>();

        protected override IEnumerable<PropertyObject> ChildObjects => Children;
    }

    /// <summary>Where a variable's value is shared: its bits combine (a variable's <c>DataSharing</c> holds them as a number).</summary>
    [Flags]
    public enum DataSharing
    {
        NotApplicable = 0,
        Task = 1,
        Process = 2,
        Station = 4
    }

    /// <summary>A folder of variables.</summary>
    /// <summary>The link of an equipment to a PLC's symbol file: the symbol folder its import made.</summary>
    public class SymbolLink : VariableFolder
    {
    }

    public class VariableFolder : PropertyObject
    {
        public VariableFolder()
        {
            Type = ObjectType.VariableFolder;
        }

        /// <summary>The folder above; null for a folder at the root.</summary>
        public Guid? ParentId { get; set; }

        /// <summary>A folder that holds the variables of an imported symbol file.</summary>
        public bool IsSymbol { get; set; }

        /// <summary>The place among the folders.</summary>
        public int Order { get; set; }

        /// <summary>The symbol file whose variables a symbol folder holds.</summary>
        public string SymbolFilePath { get; set; }

        /// <summary>The format of that symbol file (the symbol-sharing engine's format id).</summary>
        public string SymbolFileFormat { get; set; }
    }

    /// <summary>How often the variables bound to a device are read.</summary>
    public class ScanRate : PropertyObject
    {
        public ScanRate()
        {
            Type = ObjectType.ScanRate;
        }

        /// <summary>The time between two reads, in milliseconds.</summary>
        public int Interval { get; set; }

        /// <summary>The place among the scan rates.</summary>
        public int Order { get; set; }
    }

    /// <summary>The domain service of the variables, data types and variable folders of a store.</summary>
    public interface IVariableService : IServiceBase
    {
        /// <summary>How many variables the store holds, members of structures and elements of arrays left out.</summary>
        Task<int> GetAllVariableCountAsync(CancellationToken cancellationToken = default);

        /// <summary>How many user-defined types (structures and arrays) the store holds.</summary>
        Task<int> GetAllUdtCountAsync(CancellationToken cancellationToken = default);

        Task<int> GetUdtStructureCountAsync(CancellationToken cancellationToken = default);

        Task<int> GetUdtArrayCountAsync(CancellationToken cancellationToken = default);

        /// <summary>The ids of the structures and of their members that are structures themselves (the rows that hold rows below them).</summary>
        Task<IList<Guid>> GetAllStructureIdsAsync(CancellationToken cancellationToken = default);

        /// <summary>Adds the variables of a file (one a line: name, data type, dimension, description, initial value) to the store.</summary>
        Task<ImportExport.ImportResult> Import(ImportExport.ImportParams importParams, CancellationToken cancellationToken = default);

        /// <summary>Writes the store's variables to a file, one a line, as <see cref="Import"/> reads them.</summary>
        Task<ImportExport.ExportResult> Export(ImportExport.ExportParams exportParams, ProgressReporter progressReporter, CancellationToken cancellationToken = default);
    }

    /// <summary>The domain service of the scan rates of a store.</summary>
    public interface IScanRateService : IServiceBase
    {
    }

    /// <summary>A data type refers to itself through its members.</summary>
    public class CyclicReferenceException : Exception
    {
        public CyclicReferenceException(string message)
            : base(message)
        {
        }
    }

    /// <summary>A data type that variables still use cannot be deleted.</summary>
    public class VariableTypeDeleteException : Exception
    {
        public VariableTypeDeleteException(string message)
            : base(message)
        {
        }
    }

    /// <summary>An array bound lies outside what the data type allows.</summary>
    public class ArrayLimitOutOfRangeException : Exception
    {
        public ArrayLimitOutOfRangeException(string message)
            : base(message)
        {
        }
    }
}
