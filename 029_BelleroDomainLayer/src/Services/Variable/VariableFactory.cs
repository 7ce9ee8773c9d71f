/*
 * Builds variable models for the domain layer from an id, an existing variable, a database record
 * or a loosely typed dictionary, and builds placeholder array types for drop-downs. Every path
 * constructs a Variable with the shared defaults from the variable property factory, passing in
 * this factory, the script service and the event publisher. Those three dependencies sit in static
 * fields that each constructor call overwrites, so all instances use whatever the most recently
 * constructed factory was given. Dictionary-based creation always ends in
 * CreateVariableWithProperties. That method hands the model the screen-design property factory and
 * a name-to-delegate map for the properties that need special construction.
 */
namespace Bellero.DomainLayer.Services.Variable
{
    [System.Serializable]
    internal class VariableFactory : Bellero.DomainLayer.Interfaces.Variable.IVariableFactory
    {
        /// <summary>
        /// Static and shared by every VariableFactory instance; it is reassigned on each
        /// construction, so all instances publish through the last publisher passed in.
        /// </summary>
        private static Bellero.DomainLayer.Interface.IEventPublisher eventPublisher;
        private static Bellero.DomainLayer.Interface.Services.Variable.IVariablePropertyFactory propertyFactory;
        private static Bellero.ScriptServices.Interfaces.IScriptAccessService scriptService;
        /// <summary>
        /// Per-instance screen-design property factory. It is passed to FromDictionary and used by
        /// GetPropertiesFromData.
        /// </summary>
        private Bellero.DomainLayer.Interface.Services.ScreenDesign.IPropertyFactory _propFactory;
        /// <summary>
        /// Maps a property name to a delegate that builds that property from a raw value. It is
        /// handed to Variable.FromDictionary so these three properties get their dedicated
        /// builders.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Func<object, Bellero.SharedInterfaces.Interfaces.IProperty>> propertyFactroryDict;

        /// <summary>
        /// Assigning the static propertyFactory must come before the dictionary is built, because
        /// each delegate binds to that instance at creation time. Later reassignments by another
        /// factory do not rebind the delegates already stored here.
        /// </summary>
        public VariableFactory(Bellero.DomainLayer.Interface.Services.Variable.IVariablePropertyFactory _propertyFactory, Bellero.ScriptServices.Interfaces.IScriptAccessService script, Bellero.DomainLayer.Interface.IEventPublisher publisher, Bellero.DomainLayer.Interface.Services.ScreenDesign.IPropertyFactory propFactory)
        {
            VariableFactory.propertyFactory = _propertyFactory;
            VariableFactory.scriptService = script;
            VariableFactory.eventPublisher = publisher;
            this._propFactory = propFactory;
            // Only the keys DataSharing, DataType and StringEncode have special builders. Any
            // other property in the dictionary is left to the generic path inside FromDictionary.
            this.propertyFactroryDict = new System.Collections.Generic.Dictionary<string, System.Func<object, Bellero.SharedInterfaces.Interfaces.IProperty>>
            {
                {
                    "DataSharing",
                    new System.Func<object, Bellero.SharedInterfaces.Interfaces.IProperty>(VariableFactory.propertyFactory.GetDataSharingProperty)
                },
                {
                    "DataType",
                    new System.Func<object, Bellero.SharedInterfaces.Interfaces.IProperty>(VariableFactory.propertyFactory.GetDataTypeProperty)
                },
                {
                    "StringEncode",
                    new System.Func<object, Bellero.SharedInterfaces.Interfaces.IProperty>(VariableFactory.propertyFactory.GetStringEncodeProperty)
                }
            };
        }
        /// <summary>
        /// Copies the Id from the target and then replaces the fresh model's properties with those
        /// the property factory reads from the target. The clone is a new object with its own
        /// property collection, not a reference to the target.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Variable.IVariable CloneVariable(Bellero.DomainLayer.Interface.Models.Variable.IVariable target)
        {
            var model = new Bellero.DomainLayer.Models.Variable.Variable(VariableFactory.propertyFactory.SharedDefaults(), this, VariableFactory.scriptService, VariableFactory.eventPublisher)
            {
                Id = target.Id
            };
            model.SetProperties(VariableFactory.propertyFactory.GetProperties(target));
            return model;
        }
        /// <summary>
        /// Only Id is set. All other properties keep the shared defaults supplied by the property
        /// factory.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Variable.IVariable CreateVariable(int id)
        {
            return new Bellero.DomainLayer.Models.Variable.Variable(VariableFactory.propertyFactory.SharedDefaults(), this, VariableFactory.scriptService, VariableFactory.eventPublisher)
            {
                Id = id
            };
        }
        /// <summary>
        /// Id is left at whatever the Variable constructor gives it; callers assign it later.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Variable.IVariable CreateVariableWithoutId()
        {
            return new Bellero.DomainLayer.Models.Variable.Variable(VariableFactory.propertyFactory.SharedDefaults(), this, VariableFactory.scriptService, VariableFactory.eventPublisher);
        }
        /// <summary>
        /// Builds a variable from one database row, using the overload that takes an explicit
        /// VariableTypes value. Each column is looked up by name through GetOrdinal, so the record
        /// must expose every column named below. Typed getters such as GetInt32 and GetBoolean
        /// expect matching column types.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Variable.IVariable CreateVariable(int id, Bellero.DomainLayer.Interface.VariableTypes type, System.Data.IDataRecord record, int folderId)
        {
            Bellero.DomainLayer.Interface.Models.Variable.IVariable variable = new Bellero.DomainLayer.Models.Variable.Variable(VariableFactory.propertyFactory.SharedDefaults(), type, this, VariableFactory.scriptService, VariableFactory.eventPublisher)
            {
                Id = id
            };
            variable.FolderId = folderId;
            Bellero.SharedInterfaces.Interfaces.IPropertyCollectionCore properties = variable.Properties;
            string sourceName = record.GetString(record.GetOrdinal("Source"));
            // Strips everything up to and including the first dot from qualified source names,
            // except the literal "Internal". For example "A.B.C" becomes "B.C", while "Internal"
            // and "A" are stored unchanged.
            if (sourceName != null && sourceName != "Internal" && sourceName.Contains("."))
            {
                sourceName = sourceName.Substring(sourceName.IndexOf('.') + 1);
            }
            properties["Source"] = sourceName;
            properties["DeviceAddress"] = record.GetString(record.GetOrdinal("Address"));
            properties["Size"] = record.GetInt32(record.GetOrdinal("Size"));
            properties["InitialValue"] = record.GetString(record.GetOrdinal("InitialValue"));
            properties["Min"] = record.GetString(record.GetOrdinal("Lower"));
            properties["Max"] = record.GetString(record.GetOrdinal("Upper"));
            properties["VariableLength"] = record.GetString(record.GetOrdinal("VariableLength"));
            // Starts at EquipmentSettingType, so an empty column gives EquipmentSettingType.
            Bellero.DomainLayer.Interface.VariableStringEncodeTypes varStringEncodeType = Bellero.DomainLayer.Interface.VariableStringEncodeTypes.EquipmentSettingType;
            // An empty or null column keeps the EquipmentSettingType start value. Non-empty text
            // goes through Enum.TryParse, which is case-sensitive and accepts numeric text. For
            // example "2" yields the member with value 2, and unparsable text yields the enum's
            // zero value.
            string value = record.GetString(record.GetOrdinal("StringEncode"));
            if (string.IsNullOrEmpty(value))
            {
                value = Bellero.DomainLayer.Interface.VariableStringEncodeTypes.EquipmentSettingType.ToString();
            }
            else
            {
                System.Enum.TryParse<Bellero.DomainLayer.Interface.VariableStringEncodeTypes>(value, out varStringEncodeType);
            }
            // The encode type is stored as its integer value, not as its name.
            properties["StringEncode"] = (int)varStringEncodeType;
            properties["Retentive"] = record.GetBoolean(record.GetOrdinal("RetentiveEnabled"));
            // DataType is stored as the raw TypeName text, with no conversion to VariableTypes.
            properties["DataType"] = record.GetString(record.GetOrdinal("TypeName"));
            properties["DataSharing"] = record.GetInt32(record.GetOrdinal("DataSharing"));
            var ordinal = record.GetOrdinal("Description");
            // A -1 ordinal gives an empty comment. A DBNull value becomes an empty string through
            // its ToString, and a null value becomes an empty string through the null-coalescing
            // fallback.
            var comments = ordinal != -1 ? (record.GetValue(ordinal)?.ToString() ?? string.Empty) : string.Empty;
            properties[Bellero.DomainLayer.Interface.VariablePropertyNames.Comments] = comments;
            return variable;
        }
        public Bellero.DomainLayer.Interface.Models.Variable.IVariable CreateVariableFromData(System.Collections.Generic.IDictionary<string, object> dict, int id, string oldName, string name, int folderId = 0)
        {
            // The name is assigned after the dictionary has been applied, so the name argument is
            // what the returned variable carries.
            Bellero.DomainLayer.Interface.Models.Variable.IVariable variable = this.CreateVariableWithProperties(dict, id, folderId);
            variable.Name = name;
            return variable;
        }
        /// <summary>
        /// Walks the nested "Children" lists recursively and returns every descendant in one flat,
        /// depth-first list, with each child added before its own children. A dictionary without a
        /// "Children" key gives an empty list. Each child is created with id 0 and then given its
        /// Name and FolderId from its own entry.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<Bellero.DomainLayer.Interface.Models.Variable.IVariable> GetVariableChildFromDictionary(System.Collections.Generic.IDictionary<string, object> childrenDictionary)
        {
            var variables = new System.Collections.Generic.List<Bellero.DomainLayer.Interface.Models.Variable.IVariable>();
            object variableChildren;
            if (childrenDictionary.TryGetValue("Children", out variableChildren))
            {
                // The "Children" value must be an IEnumerable of objects, and each element must be
                // an IDictionary of string to object. Otherwise the casts here and on the next
                // line throw.
                foreach (dynamic child in (System.Collections.Generic.IEnumerable<object>)variableChildren)
                {
                    var dictChild = (System.Collections.Generic.IDictionary<string, object>)child;
                    var childVariable = this.CreateVariableWithProperties(child as System.Collections.Generic.IDictionary<string, object>);
                    // Name must be stored as a string and FolderId as a boxed int; for example a
                    // boxed long in FolderId makes the unboxing cast throw.
                    childVariable.Name = (string)dictChild["Name"];
                    childVariable.FolderId = (int)dictChild["FolderId"];
                    variables.Add(childVariable);
                    if (dictChild.ContainsKey("Children"))
                    {
                        // The recursive call returns the whole subtree below this child, so a
                        // child at any depth ends up in the same flat result.
                        variables.AddRange(this.GetVariableChildFromDictionary(dictChild));
                    }
                }
            }
            return variables;
        }
        /// <summary>
        /// The dictionary must contain BaseAddressEnabled. Its value's text is parsed
        /// case-insensitively as "True" or "False", and any other text sets the flag to false. A
        /// missing key throws KeyNotFoundException.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Variable.IVariable CreateVariableWithProperties(System.Collections.Generic.IDictionary<string, object> dict, int id = 0, int folderId = 0)
        {
            var model = new Bellero.DomainLayer.Models.Variable.Variable(VariableFactory.propertyFactory.SharedDefaults(), this, VariableFactory.scriptService, VariableFactory.eventPublisher)
            {
                FolderId = folderId
            };
            bool value;
            bool.TryParse(dict["BaseAddressEnabled"].ToString(), out value);
            model.BaseAddressEnabled = new bool?(value);
            // Applies the dictionary's properties. Entries whose names appear in
            // propertyFactroryDict are built through those delegates.
            model.FromDictionary(dict, this._propFactory, this.propertyFactroryDict);
            // Id is set after FromDictionary, so the id argument (0 by default) is what the
            // returned model carries.
            model.Id = id;
            return model;
        }
        public System.Collections.Generic.IList<Bellero.SharedInterfaces.Interfaces.IProperty> GetPropertiesFromData(System.Collections.Generic.IDictionary<string, object> dict)
        {
            // Delegates entirely to the screen-design property factory; this class adds no
            // processing.
            return this._propFactory.GetPropertiesFromData(dict);
        }

        /// <summary>
        /// Builds a lightweight array type for drop-down lists. The element type is stored as its
        /// enum name, and the displayed Name is derived from it and the dimension text. For
        /// example, a dimension of "3,4" is rendered by GetIsArrayTypeName with the index ranges
        /// 0..2 and 0..3.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.UserDefinedTypes.IVariableType CreateIsArrayVariableType(Bellero.DomainLayer.Interface.VariableTypes type, string dimension)
        {
            var isArrayVariableType = new IsArrayVariableType();
            isArrayVariableType.SetElementTypeNameValue(type.ToString());
            isArrayVariableType.VarTypeName = Bellero.DomainLayer.Interface.UdtTypes.Array;
            isArrayVariableType.Dimensions = dimension;
            return isArrayVariableType;
        }
        #region IsArray variable type only for DropDowns
        /// <summary>
        /// Only the element type, dimensions, array type kind, folder id and name carry data in
        /// this type; it exists so array choices can appear alongside other variable types in
        /// drop-downs.
        /// </summary>
        private sealed class IsArrayVariableType : Bellero.DomainLayer.Interface.Models.UserDefinedTypes.IVariableType
        {
            private string _name;
            private string _dimensions;

            /// <summary>
            /// The array type name built from the element type and the dimensions.
            /// </summary>
            public string Name
            {
                // The getter always recomputes the name from ElementVariableTypes and Dimensions.
                // It uses the parsed enum rather than ElementTypeName, so an unparsable element
                // name shows as the enum's zero value. The text passed to the setter is kept in
                // _name and not returned here.
                get { return VariableHelper.GetIsArrayTypeName(this.ElementVariableTypes.ToString(), this.Dimensions); }
                set
                {
                    this._name = value;
                    // CallerMemberName makes this raise PropertyChanged with the name "Name".
                    this.OnPropertyChanged();
                }
            }

            public string ElementTypeName { get; private set; }

            public Bellero.DomainLayer.Interface.VariableTypes ElementVariableTypes { get; private set; }

            public int FolderId { get; set; }
            public string FullName { get; }

            public string Dimensions
            {
                get
                {
                    return this._dimensions;
                }
                set
                {
                    this._dimensions = value;
                    // The change notification names only Dimensions, although Name is derived from
                    // it.
                    this.OnPropertyChanged();
                }
            }

            private Bellero.DomainLayer.Interface.UdtTypes _varTypeName;
            public Bellero.DomainLayer.Interface.UdtTypes VarTypeName
            {
                get
                {
                    return _varTypeName;
                }
                set
                {
                    _varTypeName = value;
                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// Keeps the raw text in ElementTypeName and stores the parsed enum separately. The
            /// case-sensitive Enum.TryParse leaves the enum's zero value when the text does not
            /// match a member.
            /// </summary>
            public void SetElementTypeNameValue(string value, bool raiseEvent = true)
            {
                this.ElementTypeName = value;
                Bellero.DomainLayer.Interface.VariableTypes type;
                System.Enum.TryParse(value, out type);
                this.ElementVariableTypes = type;
            }

            /// <summary>
            /// The field target applies NonSerialized to the event's backing field, so subscribed
            /// handlers are left out when the object is serialized.
            /// </summary>
            [field: System.NonSerialized]
            public event System.EventHandler VariableTypeChanged;

            #region Not Implemented Methods and Properties

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName supplies the calling property's name, so setters can call this
            /// without arguments.
            /// </summary>
            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                // With no subscribers the null-conditional call does nothing.
                this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

            public void Dispose()
            {
            }

            public void FromDictionary(System.Collections.Generic.IDictionary<string, object> data, Bellero.DomainLayer.Interface.Services.ScreenDesign.IPropertyFactory propertyfactory)
            {
            }

            public System.Collections.Generic.IDictionary<string, object> GetSaveDictionary()
            {
                throw new System.NotImplementedException();
            }

            public string BaseType
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public bool NameSupported
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public Bellero.SharedInterfaces.Interfaces.IPropertyObject Parent
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public Bellero.SharedInterfaces.Interfaces.IPropertyCollection Properties
            {
                get
                {
                    throw new System.NotImplementedException();
                }
            }

            public System.Collections.ObjectModel.ObservableCollection<Bellero.SharedInterfaces.Interfaces.IPropertyObject> PropertyObjects
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public object Script
            {
                get
                {
                    throw new System.NotImplementedException();
                }
            }

            public string Theme
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }
            public string Type
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public string Identifier
            {
                get
                {
                    throw new System.NotImplementedException();
                }
            }

            public void Add(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
            {
                throw new System.NotImplementedException();
            }

            public void Insert(int index, Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
            {
                throw new System.NotImplementedException();
            }

            public bool SetPropertyValue(Bellero.SharedInterfaces.Interfaces.IProperty property, Bellero.SharedInterfaces.Interfaces.IPropertyValue value)
            {
                throw new System.NotImplementedException();
            }

            public event System.EventHandler<Bellero.DomainLayer.Interface.EventHandlers.DataModelNameChangedEventArgs> NameChanged;

            public event System.EventHandler<Bellero.DomainLayer.Interface.EventHandlers.PropertyChangedCancelEventArgs> PropertyChangedCancelEvent;
            public int ModelId
            {
                get
                {
                    throw new System.NotImplementedException();
                }
            }
            /// <summary>
            /// Always true; the initializer is the only assignment.
            /// </summary>
            public bool IsValidName { get; } = true;

            public System.Collections.Generic.IEnumerable<Bellero.DomainLayer.Interface.Models.IDimension> ArrayDimensions
            {
                get
                {
                    throw new System.NotImplementedException();
                }
            }

            public string ArrayNoOfElements
            {
                get
                {
                    throw new System.NotImplementedException();
                }
            }

            public System.Collections.ObjectModel.ObservableCollection<Bellero.DomainLayer.Interface.Models.UserDefinedTypes.IVariableType> Children
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public string Description
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public int Id
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public bool IsSymbol
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public int StringLength
            {
                get
                {
                    throw new System.NotImplementedException();
                }
                set
                {
                    throw new System.NotImplementedException();
                }
            }

            public void UpdateIsSymbol(bool value)
            {
            }

            public string GetValue(string value)
            {
                return string.Empty;
            }
            #endregion           
        }
        #endregion
    }
}
