namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.SharedInterfaces.Interfaces;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Represents an interface for Variable.
    /// </summary>
    public interface IVariable : IDataModel, IPropertyObject, IDictionarySerializer, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>Variable Address</value>
        string Address { get; set; }

        /// <summary>
        /// Dimension text such as "3" or "[0..3]". The value is empty or meaningless when IsArray
        /// is false.
        /// </summary>
        string ArrayDimension { get; }

        /// <summary>
        /// Number of elements the dimensions produce. For example, [0..3,10..15] gives 4 × 6 = 24.
        /// </summary>
        int ArrayElementsCount { get; }

        bool ArrayEnabled { get; }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>Variable Comment</value>
        string Comments { get; set; }

        /// <summary>
        /// Type name as text. Change it through SetDataType, because the property is read-only.
        /// </summary>
        string DataType { get; }

        /// <summary>
        /// Gets the device address (ioItem).
        /// </summary>
        IProperty DeviceAddress { get; }

        int DriverId { get; }

        bool EnableVariableLength { get; set; }

        int EquipmentId { get; }

        int FolderId { get; set; }

        string FullName { get; }

        /// <summary>
        /// Unique id of the variable. Folders are linked through FolderId.
        /// </summary>
        int Id { get; set; }

        string InitialValue { get; set; }

        bool InputRange { get; set; }

        bool IsArray { get; }

        /// <summary>
        /// Returns whether this instance is one of the main variable in UDT variable or Array Variable.
        /// </summary>
        bool IsParent { get; }

        /// <summary>
        /// True when the element type is a user-defined structure, so each element has child
        /// variables.
        /// </summary>
        bool IsUdtArray { get; }

        bool IsUdtStructure { get; }

        bool IsValidName { get; }

        /// <summary>
        /// Gets or sets the lower.
        /// </summary>
        /// <value>Variable Lower</value>
        string Lower { get; set; }

        /// <summary>
        /// False for variables whose name is fixed by their parent, such as array or structure
        /// members.
        /// </summary>
        bool NameEdittable { get; }

        /// <summary> Under the key BaseAddressEnabled, it has true/false value</summary>
        IDictionary<string, string> PropertyConditions { get; set; }

        /// <summary>
        /// Quality code of the value. Its meaning comes from the runtime.
        /// </summary>
        int Quality { get; set; }

        bool RetentiveEnabled { get; set; }

        int Size { get; set; }

        string Source { get; set; }

        VariableStringEncodeTypes StringEncode { get; set; }

        IVariableType UdtType { get; }

        /// <summary>
        /// Gets or sets the upper.
        /// </summary>
        /// <value>Variable Upper</value>
        string Upper { get; set; }

        string Value { get; set; }

        string VariableLength { get; set; }

        string VariableParent { get; }

        VariableTypes VariableType { get; }

        /// <summary>
        /// To revalidate the variable name with already existing name.
        /// </summary>
        void RevalidateName();

        /// <summary>
        /// Set createChildItems when switching to a structure or array type, so member variables
        /// get created.
        /// </summary>
        void SetDataType(string dataType, bool createChildItems = false);

        /// <summary>
        /// Gets the variable at the index.
        /// </summary>
        /// <param name="index">variable index</param>
        /// <returns>variable at index</returns>
        IVariable this[int index] { get; }

        /// <summary>
        /// Default value for the current data type.
        /// </summary>
        string GetDefaultValue();

        /// <summary>
        /// Gets or sets the base address has been enabled or not
        /// </summary>
        bool? BaseAddressEnabled { get; set; }

        /// <summary>
        /// Gets the variables mapped with values.
        /// </summary>
        IReadOnlyList<IVariable> Children { get; }

        /// <summary>
        /// Sharing settings of the variable.
        /// </summary>
        DataSharing DataSharing { get; set; }

        /// <summary>Adds the array element.</summary>
        /// <param name="element">element to add as array.</param>
        void AddArrayElement(IVariable element);

        /// <summary>
        /// Bulk form of AddArrayElement.
        /// </summary>
        void AddArrayElements(IEnumerable<IVariable> elements);

        /// <summary>
        /// Reconciles a loaded initial value with the current type and dimensions. Call it after
        /// loading.
        /// </summary>
        void AdjustInitialValueOnLoading();

        ///<summary>
        ///Copy the data to suitable variable property in target.
        ///</summary>
        ///<param name="variable">variable instance, where the data needs to be copied.</param>
        void CopyTo(ref IVariable variable);

        /// <summary>
        /// Dictionary for saving binding data, separate from the main save dictionary.
        /// </summary>
        IDictionary<string, object> GetBindingSaveDictionary();

        ///<summary>It will return Intial value for DB</summary>
        ///<returns>
        /// InitialValue for array of Stuct in DB - "[{Name=a, Value=5}, {Name=b, Value=10}]"
        /// InitialValue for Struct in DB - "{Name=UDTS1, Value=5}"
        /// InitialValue for Variable in DB - "UDTS1VAR1"
        ///</returns>
        string GetInitialValueForDB();

        /// <summary>
        /// Index is zero-based within the element list.
        /// </summary>
        void RemoveArrayElement(int index);

        void SetDefaultUpperLower();

        void UpdateDeviceAddressProperties(IProperty propertiesToBeAdded);

        /// <summary>
        /// When true, property changes are not acted on, for example during bulk updates.
        /// </summary>
        bool IgnorePropertyChange { get; set; }

        bool IsAddressIndirectFromSymbol { get; }

        bool IsTagNode { get; set; }

        /// <summary>
        /// Dimension defaults to "3", the same default AddArray uses.
        /// </summary>
        void EnableIsArray(bool value, string dimension = "3");

        void RestAndUpdateChild(ICollection<IVariable> childVariables);

        /// <summary>
        /// Takes dimension text. EnableIsArray switches array mode itself.
        /// </summary>
        void SetIsArrayDimension(string value);
    }
}
