namespace Bellero.DomainLayer.Interface.Models.UserDefinedTypes
{
    using Bellero.SharedInterfaces.Interfaces;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// Variable type interface for udt,structure
    /// </summary>
    public interface IVariableType : INotifyPropertyChanged, IDataModel, IPropertyObject, IDictionarySerializer
    {
        /// <summary>
        /// Raised when the type definition changes, so any variable that uses this type can
        /// refresh.
        /// </summary>
        event EventHandler VariableTypeChanged;

        /// <summary>
        /// Array bounds as dimension objects. Dimensions holds the same information as text.
        /// </summary>
        IEnumerable<IDimension> ArrayDimensions { get; }

        string ArrayNoOfElements { get; }

        ObservableCollection<IVariableType> Children { get; set; }

        /// <summary>The Description.</summary>
        string Description { get; set; }

        /// <summary>
        /// Return the dimension as a string representation.
        /// e.g. When the dimensions : [Dimension(0, 3), Dimension(10, 15)], the returned
        /// value will be [0..3,10..15].
        /// </summary>
        string Dimensions { get; set; }

        /// <summary>
        /// Type of each array element or structure member, as a name. ElementVariableTypes gives it
        /// as an enum.
        /// </summary>
        string ElementTypeName { get; }

        VariableTypes ElementVariableTypes { get; }

        /// <summary>
        /// Id of the IVarTypeFolder that holds this type.
        /// </summary>
        int FolderId { get; set; }

        /// <summary>
        /// Name qualified by its folder path, as built by the type service's GetFullName.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Unique identity for each item.
        /// </summary>
        int Id { get; set; }

        bool IsSymbol { get; set; }

        /// <summary>
        /// Result of name validation. Check it before saving or referring to the type.
        /// </summary>
        bool IsValidName { get; }

        int StringLength { get; set; }

        UdtTypes VarTypeName { get; set; }

        /// <summary>
        /// Needs a property factory to rebuild the type's properties from saved data.
        /// </summary>
        void FromDictionary(IDictionary<string, object> data, Services.ScreenDesign.IPropertyFactory _propFactory);

        string GetValue(string value);

        /// <summary>
        /// Pass raiseEvent false to set the value without change notification, for example during
        /// bulk loading.
        /// </summary>
        void SetElementTypeNameValue(string value, bool raiseEvent = true);

        void UpdateIsSymbol(bool value);
    }
}
