/*
 * Builds a reduced copy of an existing IVariable. It keeps the source's driver, equipment, data
 * type, variable type, address and parent, only a cloned "DeviceAddress" property, and at most one
 * child taken from the source's flattened descendants. That child is built with the three-argument
 * constructor, so it carries only data type, variable type and parent. Most IVariable members
 * throw NotSupportedException. Only Dispose, SetPropertyValue and UpdateDeviceAddressProperties do
 * real work, and properties not assigned by a constructor or caller keep their default values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Services.Variable;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Models.Variable
{
    /// <summary>
    /// Getter-only members not set in a constructor, such as Name, FullName, IsParent and UdtType,
    /// always read as null, zero or false here.
    /// </summary>
    public sealed class ClonedDuplicateVariable : IVariable
    {
        /// <summary>
        /// Parent is the same object as the source's parent, not the source itself, so this copy
        /// sits beside the original rather than under it.
        /// </summary>
        public ClonedDuplicateVariable(IVariable variable)
        {
            DriverId = variable.DriverId;
            EquipmentId = variable.EquipmentId;
            DataType = variable.DataType;
            VariableType = variable.VariableType;
            Address = variable.Address;
            Parent = variable.Parent;

            //Adding Device Address (This should be on demands, but since we have only one property to clone, no need to this code)
            var deviceAddressProperty = variable.Properties.FirstOrDefault(x => x.Name == "DeviceAddress")?.Clone();
            // The list holds one property when the source has a property named exactly
            // "DeviceAddress", and none otherwise, so Properties is never null after this
            // constructor.
            IList<IProperty> newList = new List<IProperty>();
            if (deviceAddressProperty != null)
            {
                newList.Add(deviceAddressProperty);
            }
            Properties = new DataModelPropertyCollection(newList);

            // Picks the first flattened descendant whose VariableType differs from the enum
            // default, or that is not a parent. For example, in a structure whose first flattened
            // entry is a parent node with the default type, that entry is skipped and the next
            // qualifying one is used. Only one child is kept however many qualify.
            var firstChild = VariableHelper.FlattenChildren(variable).FirstOrDefault(v => v.VariableType != default(VariableTypes) || !v.IsParent);
            // When nothing qualifies, Children stays null rather than empty, and callers must
            // allow for that.
            if (firstChild != null)
            {
                // The child's parent is this new copy, not the source child's parent, so the
                // copied tree points back to itself.
                Children = new List<IVariable>()
                    {new ClonedDuplicateVariable(firstChild.DataType, firstChild.VariableType,this)};
            }
        }

        /// <summary>
        /// Leaves Properties and Children null; Dispose tolerates both through its null checks.
        /// </summary>
        public ClonedDuplicateVariable(string dataType, VariableTypes variableType, IPropertyObject parent)
        {
            DataType = dataType;
            VariableType = variableType;
            Parent = parent;
        }

        public IPropertyCollection Properties { get; private set; }

        public event EventHandler<DataModelNameChangedEventArgs> NameChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<PropertyChangedCancelEventArgs> PropertyChangedCancelEvent;

        public string Address { get; set; }
        public string ArrayDimension { get; }
        public int ArrayElementsCount { get; }
        public bool ArrayEnabled { get; }
        public IVariableType UdtType { get; }
        public bool? BaseAddressEnabled { get; set; }
        public string BaseType { get; set; }
        public IReadOnlyList<IVariable> Children { get; }
        public string Comments { get; set; }
        public DataSharing DataSharing { get; set; }
        public string DataType { get; }
        /// <summary>
        /// Only UpdateDeviceAddressProperties sets this, and it is kept separately from the
        /// property cloned into Properties.
        /// </summary>
        public IProperty DeviceAddress { get; private set; }
        public int DriverId { get; }
        public bool EnableVariableLength { get; set; }
        public int EquipmentId { get; }
        public int FolderId { get; set; }
        public string FullName { get; }
        public int Id { get; set; }
        public string Identifier { get; }
        public bool IgnorePropertyChange { get; set; }
        public string InitialValue { get; set; }
        public bool InputRange { get; set; }
        public bool IsAddressIndirectFromSymbol { get; }
        public bool IsTagNode { get; set; }
        public bool IsArray { get; }
        public bool IsParent { get; }
        public bool IsUdtArray { get; }
        public bool IsUdtStructure { get; }
        public bool IsValidName { get; }
        public string Lower { get; set; }
        public int ModelId { get; }
        public string Name { get; set; }
        public bool NameEdittable { get; }
        public bool NameSupported { get; set; }
        public IPropertyObject Parent { get; set; }
        public IDictionary<string, string> PropertyConditions { get; set; }
        public ObservableCollection<IPropertyObject> PropertyObjects { get; set; }
        public int Quality { get; set; }
        public bool RetentiveEnabled { get; set; }
        public object Script { get; }
        public int Size { get; set; }
        public string Source { get; set; }
        public VariableStringEncodeTypes StringEncode { get; set; }
        public string Theme { get; set; }
        public string Type { get; set; }
        public string Upper { get; set; }
        public string Value { get; set; }
        public string VariableLength { get; set; }
        public string VariableParent { get; }
        public VariableTypes VariableType { get; }
        /// <summary>
        /// Returns null for every index, even when Children holds an element, so callers must read
        /// Children directly.
        /// </summary>
        public IVariable this[int index] => null;
        /// <summary>
        /// Structural, array, save and validation operations are not supported on this copy and
        /// throw whenever they are called.
        /// </summary>
        public void Add(IPropertyObject model) => throw new NotSupportedException();
        public void AddArrayElement(IVariable element) => throw new NotSupportedException();
        public void AddArrayElements(IEnumerable<IVariable> elements) => throw new NotSupportedException();
        public void AdjustInitialValueOnLoading() => throw new NotSupportedException();
        public object Clone() => throw new NotSupportedException();
        public void CopyTo(ref IVariable variable) => throw new NotSupportedException();
        public void Dispose()
        {
            // Clearing Properties after disposal means a second Dispose call skips the collection.
            // Children are not cleared, so each call disposes them again.
            Properties?.Dispose();
            Properties = null;

            if (Children != null)
                foreach (var child in Children)
                    child.Dispose();
        }

        public void EnableIsArray(bool value, string dimension = "3")
        {
            throw new NotSupportedException();
        }

        public IDictionary<string, object> GetBindingSaveDictionary() => throw new NotSupportedException();
        public string GetDefaultValue() => throw new NotSupportedException();
        public string GetInitialValueForDB() => throw new NotSupportedException();
        public IDictionary<string, object> GetSaveDictionary() => throw new NotSupportedException();
        public void Insert(int index, IPropertyObject model) => throw new NotSupportedException();
        public void RemoveArrayElement(int index) => throw new NotSupportedException();
        public void RestAndUpdateChild(ICollection<IVariable> childVariables) => throw new NotSupportedException();
        public void RevalidateName() => throw new NotSupportedException();
        public void SetDataType(string dataType, bool createChildItems = false) => throw new NotSupportedException();
        public void SetDefaultUpperLower() => throw new NotSupportedException();
        public void SetIsArrayDimension(string value) => throw new NotSupportedException();

        public bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Uses static object.Equals, so two nulls count as equal, and otherwise the current
            // value's Equals decides. When the values match, nothing is assigned and false is
            // returned.
            if (Equals(property.Value, value)) return false;
            property.Value = value;
            return true;
        }
        public void UpdateDeviceAddressProperties(IProperty propertiesToBeAdded)
        {
            // Replaces the stored reference wholesale and leaves the Properties collection
            // untouched.
            DeviceAddress = propertiesToBeAdded;
        }
    }
}
