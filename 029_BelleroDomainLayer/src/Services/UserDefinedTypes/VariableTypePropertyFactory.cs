/*
 * Builds the property lists that describe a user-defined type's element type, dimensions and array
 * element count. Each list carries ElementTypeName as a hidden StringList whose options are the
 * VariableTypes names, and callers can add their own type names to those options.
 * GetDefaultProperties builds a new list on each call. SharedDefaults instead hands out one lazily
 * built list per kind, which this instance reuses. GetProperties fills the same properties from a
 * data record or an existing type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PropertyCollection = Bellero.DomainLayer.Models.ScreenDesign.Properties.PropertyCollection;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.UserDefinedType;

namespace Bellero.DomainLayer.Services.UserDefinedTypes
{
    internal class VariableTypePropertyFactory : IVariableTypePropertyFactory
    {
        /// <summary>
        /// Both Dimensions and ArrayNoOfElements default to "3" for arrays. Non-array lists use
        /// empty strings for those two properties instead.
        /// </summary>
        private static readonly IDictionary<string, object> DefaultValue = new Dictionary<string, object>
        {
            { "Name", String.Empty },
            { "ElementTypeName", String.Empty },
            { "Dimensions", "3" },
            { "ArrayNoOfElements", "3" }
        };

        /// <summary>
        /// Reassigned by each call to either list builder, and callers use the returned list.
        /// </summary>
        private List<string> dataTypesList;

        #region Fields

        /// <summary>
        /// Filled on first use by SharedDefaults and then returned as the same instances.
        /// </summary>
        private IList<IProperty> _arrayDefaults;
        private IList<IProperty> _noneArrayDefaults;

        #endregion

        #region IVariableTypePropertyFactory Interface Implementation

        /// <summary>
        /// Always returns three properties. For Array, Dimensions and ArrayNoOfElements hold "3",
        /// and for any other kind they hold empty strings.
        /// </summary>
        public IList<IProperty> GetDefaultProperties(UdtTypes type)
        {
            var props = new List<IProperty>
            {
                this.CreateProperty("ElementTypeName", DefaultValue["ElementTypeName"].ToString(), "StringList", GetPrimitiveDataTypesList(), true),
            };
            if (type.Equals(UdtTypes.Array))
            {
                //dimensions
                props.Add(this.CreateProperty("Dimensions", DefaultValue["Dimensions"].ToString()));
                props.Add(this.CreateProperty("ArrayNoOfElements", DefaultValue["ArrayNoOfElements"].ToString()));
                
            }
            else
            {
                props.Add(this.CreateProperty("Dimensions", String.Empty));
                props.Add(this.CreateProperty("ArrayNoOfElements", String.Empty));
                
            }
            return props;
        }

        /// <summary>
        /// Unlike the defaults, this overload gives only Array a Dimensions property, taken from
        /// varType (null when varType is not given). It adds no ArrayNoOfElements, and
        /// ElementTypeName comes from the record's column.
        /// </summary>
        public IPropertyCollection GetProperties(IDataRecord record, UdtTypes type, IVariableType varType = null)
        {
            var propertyCollection = new PropertyCollection
            {
                this.CreateProperty("ElementTypeName",
                    record.GetString(record.GetOrdinal("ElementTypeName")), "StringList", GetPrimitiveDataTypesList(), true),
     
            };
            if (type.Equals(UdtTypes.Array))
            {
                propertyCollection.Add(this.CreateProperty("Dimensions", varType?.Dimensions));
            }
            return propertyCollection;
        }

        /// <summary>
        /// Same shape as the record overload, but ElementTypeName and Dimensions are read from the
        /// given type.
        /// </summary>
        public IPropertyCollection GetProperties(IVariableType target, UdtTypes type)
        {
            var propertyCollection = new PropertyCollection();

            propertyCollection.Add(this.CreateProperty("ElementTypeName", target.ElementTypeName, "StringList", GetPrimitiveDataTypesList(), true));

            if (type.Equals(UdtTypes.Array))
            {
                propertyCollection.Add(this.CreateProperty("Dimensions", target.Dimensions));
            }// dimension

            return propertyCollection;
        }

        /// <summary>
        /// Replaces the ElementTypeName property with one listing the primitive types followed by
        /// the given names. The selected value is the type's ElementTypeName.
        /// </summary>
        public void RefreshElementTypeNameProperty(IVariableType varType, IList<string> typeNames)
        {
            var typeNameProperty = varType.Properties.FirstOrDefault(x => x.Name == "ElementTypeName");
            // Read before the old property is removed. The replacement is added at the end of the
            // collection, so the property's position changes.
            var elementTypeName = varType.ElementTypeName;
            varType.Properties.Remove(typeNameProperty);
            varType.Properties.Add(CreateProperty("ElementTypeName", elementTypeName, "StringList", GetDataTypesList(typeNames), true));
        }

        public IList<IProperty> SharedDefaults(UdtTypes type)
        {
            if (type == UdtTypes.Array)
            {
                return SharedArrayDefaults();
            }
            return SharedNoneArrayDefauls();
        }

        #endregion

        #region Local Methods

        private IList<IProperty> SharedArrayDefaults()
        {
            // The list is built only once per factory instance, and ToDefault runs only at that
            // time. Later calls return the same list object holding the same property objects.
            if (_arrayDefaults == null)
            {
                _arrayDefaults = new List<IProperty>
                {
                    CreateProperty("ElementTypeName", DefaultValue["ElementTypeName"].ToString(), "StringList", GetPrimitiveDataTypesList(), true),
                    CreateProperty("Dimensions", DefaultValue["Dimensions"].ToString()),
                    CreateProperty("ArrayNoOfElements", DefaultValue["ArrayNoOfElements"].ToString())
                };

                _arrayDefaults.ToDefault();
            }
            return _arrayDefaults;
        }

        private IList<IProperty> SharedNoneArrayDefauls()
        {
            if (_noneArrayDefaults == null)
            {
                _noneArrayDefaults = new List<IProperty>
                {
                    CreateProperty("ElementTypeName", DefaultValue["ElementTypeName"].ToString(), "StringList",
                        GetPrimitiveDataTypesList(), true),
                    CreateProperty("Dimensions", String.Empty),
                    CreateProperty("ArrayNoOfElements", String.Empty)
                };
                
                _noneArrayDefaults.ToDefault();
            }
            return _noneArrayDefaults;
        }
        
        
        /// <summary>
        /// A plain property of type String. Because hidden defaults to false, Dimensions and
        /// ArrayNoOfElements stay visible.
        /// </summary>
        private IProperty CreateProperty(string name, string value, bool hidden = false)
        {

            return new Property(name)
            {
                Type = "String",
                Value = new StringValue(value),
                Hidden = hidden
            };
        }

        /// <summary>
        /// The second argument is the selected value of the StringList, and enumList supplies its
        /// options.
        /// </summary>
        private IProperty CreateProperty(string propetyName, string name, string type, IEnumerable<string> enumList, bool hidden = false)
        {
            return new Property(propetyName)
            {
                Type = type,
                Value = new StringList(name, enumList),
                Hidden = hidden
            };

        }

        /// <summary>
        /// The given names are appended in the caller's order after the primitive names, so
        /// ["MyStruct"] yields the VariableTypes names followed by MyStruct. Duplicates are not
        /// removed.
        /// </summary>
        private IEnumerable<string> GetDataTypesList( IList<string> types)
        {
            dataTypesList = GetPrimitiveDataTypesList().ToList();
            foreach (var type in types)
            {
                dataTypesList.Add(type);
            }
            return dataTypesList;
        }

        private IEnumerable<string> GetPrimitiveDataTypesList()
        {
            dataTypesList = new List<string>();
            // Leaves out the enum's default (zero) value and keeps the order Enum.GetValues
            // returns, which is sorted by underlying value.
            foreach (var varType in Enum.GetValues(typeof(VariableTypes)).OfType<VariableTypes>().Where(x => x != default(VariableTypes)))
            {
                dataTypesList.Add(varType.ToString());
            }

            return dataTypesList;

        }
        #endregion
    }
}
