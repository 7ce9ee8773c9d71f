/*
 * Builds user-defined variable types and type folders, using a StructureElementType for structure
 * elements and a plain VariableType for every other kind. Each type starts from the shared default
 * property list that the property factory returns. A name, type string and values are then laid
 * over it, taken from an existing type, a data record or a dictionary. Dictionary input becomes a
 * tree by recursion, and each child is attached through AddChildType. The four collaborators are
 * held in static fields, so constructing any instance replaces them for all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
using Bellero.DomainLayer.Models.UserDefinedType;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;

namespace Bellero.DomainLayer.Services.UserDefinedTypes
{
    [Serializable]
    class VariableTypeFactory : IVariableTypeFactory
    {
        private static IPropertyFactory corePropertyfactory;
        private static IEventPublisher eventPublisher;
        private static IVariableTypePropertyFactory propertyFactory;
        private static IScriptAccessService scriptService;

        public VariableTypeFactory(IVariableTypePropertyFactory _propertyFactory, IScriptAccessService script, IEventPublisher publisher, IPropertyFactory propFactory)
        {
            propertyFactory = _propertyFactory;
            scriptService = script;
            eventPublisher = publisher;
            corePropertyfactory = propFactory;
        }

        #region IVariableTypeFactory Interface methods

        /// <summary>
        /// Copies Name and ElementTypeName onto a new type of the requested kind, and copies
        /// Dimensions only when that kind is Array. Type becomes the enum name, so Array gives
        /// "Array". Unlike the name-based overload, this method does not assign VarTypeName.
        /// </summary>
        public IVariableType CloneVariableType(IVariableType target, UdtTypes typeValue)
        {
            VariableType variableType;

            variableType = CreateVariableType(typeValue);
            variableType.Name = target.Name;
            variableType.Properties["ElementTypeName"] = target.ElementTypeName;
            if (typeValue == UdtTypes.Array)
            {
                variableType.Properties["Dimensions"] = target.Dimensions;
            }
            variableType.Type = typeValue.ToString();

            return variableType;
        }

        public IVariableType CreateVariableType(string name, UdtTypes type)
        {
            VariableType variableType;

            variableType = CreateVariableType(type);
            variableType.Name = name;
            variableType.Type = type.ToString();
            variableType.VarTypeName = type;

            return variableType;
        }

        /// <summary>
        /// Only the ElementTypeName column is read from the record, and for arrays Dimensions
        /// starts as null. The VariableTypes value goes to the constructor.
        /// </summary>
        public IVariableType CreateVariableType(string name, VariableTypes type, IDataRecord record, UdtTypes udtType)
        {
            VariableType variableType;

            variableType = CreateVariableType(udtType, type);
            variableType.Name = name;

            variableType.Properties["ElementTypeName"] = record.GetString(record.GetOrdinal("ElementTypeName"));
            if (udtType == UdtTypes.Array)
            {
                variableType.Properties["Dimensions"] =  null;
            }

            return variableType;
        }

        public IVarTypeFolder CreateVariableTypeFolder(string name, int folderId)
        {
            return new VarTypeFolder(scriptService, eventPublisher) { Name = name, ID = folderId };
        }

        /// <summary>
        /// A null dictionary returns null, which also lets the child loop below skip entries that
        /// are not dictionaries.
        /// </summary>
        public IVariableType CreateVariableTypeFromData(IDictionary<string, object> dict)
        {
            if (dict == null || !dict.ContainsKey("VarTypeName"))
            {
                return null;
            }

            // If VarTypeName is null or not an enum name, TryParse leaves udtType at the default
            // UdtTypes value, and the shared defaults for that value are used.
            Enum.TryParse(dict["VarTypeName"]?.ToString(), out UdtTypes udtType);
            VariableType variableType = CreateVariableType(udtType);

            if (dict.ContainsKey("VarTypeName") && dict["VarTypeName"] != null)
            {
                // Per-kind defaults are applied only when parsing succeeds, so an unparsable name
                // keeps only the shared defaults.
                if (Enum.TryParse(dict["VarTypeName"].ToString(), out UdtTypes result))
                {
                    variableType.SetDefaults(propertyFactory.GetDefaultProperties(result));
                }
            }

            if (dict.ContainsKey("Name") && dict["Name"] != null)
            {
                variableType.Name = dict["Name"].ToString();
            }

            if (dict.ContainsKey("Id") && dict["Id"] != null)
            {
                // Parsed with the invariant culture, so "42" becomes Id 42 under any current
                // culture. A non-numeric string makes Convert.ToInt32 throw.
                variableType.Id = Convert.ToInt32(dict["Id"].ToString(), CultureInfo.InvariantCulture);
            }

            if (dict.ContainsKey("Type") && dict["Type"] != null)
            {
                variableType.Type = dict["Type"].ToString();
            }

            variableType.FromDictionary(dict, corePropertyfactory);
            
            if (dict.ContainsKey("Children")) 
            {
                // Children must be a List<object>, and any other collection type counts as having
                // no children.
                var children = dict["Children"] as List<object>;

                if (children?.Count > 0)
                {
                    foreach (var child in children)
                    {
                        var childDict = child as IDictionary<string, object>;
                        IVariableType childType = CreateVariableTypeFromData(childDict);
                        if (childType != null)
                        {
                            AddChildType(variableType, childType, childDict);
                        }
                    }
                }
            }

            return variableType;
        }

        /// <summary>
        /// The child is inserted at the parsed Index only when the parent's VarTypeName is the
        /// default UdtTypes value and Index parses as an int. Otherwise it is appended. For
        /// example, Index "0" under such a parent puts the child first. Parent is set after
        /// insertion in both cases.
        /// </summary>
        public void AddChildType(IVariableType parent, IVariableType child, IDictionary<string, object> data)
        {
            int chIndex = -1;
            // Because of short-circuiting, TryParse runs only when the first two checks pass. When
            // it succeeds, chIndex keeps its out value.
            if (parent.VarTypeName == default(UdtTypes) && data.ContainsKey("Index") && !int.TryParse(data["Index"].ToString(), out chIndex))
            {
                chIndex = -1;
            }

            if (chIndex != -1)
            {
                parent.Children.Insert(chIndex, child);
            }
            else
            {
                parent.Children.Add(child);
            }

            child.Parent = parent;
        }

        public IList<IProperty> GetPropertiesFromData(IDictionary<string, object> dict)
        {
            return corePropertyfactory.GetPropertiesFromData(dict);
        }


        public void RefreshTypeNames(IVariableType varType, IList<string> typeNames)
        {
            propertyFactory.RefreshElementTypeNameProperty(varType, typeNames);
        }


        /// <summary>
        /// Only instances of the concrete VariableType receive the properties built from the
        /// record. Other implementations are left unchanged.
        /// </summary>
        public void SetProperties(IVariableType varType, IDataRecord record, UdtTypes udtType)
        {
            (varType as VariableType)?.SetProperties(propertyFactory.GetProperties(record, udtType, varType));
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Both overloads take their initial properties from SharedDefaults and pass this factory,
        /// the script service and the event publisher to the new type.
        /// </summary>
        private VariableType CreateVariableType(UdtTypes type)
        {
            var properties = propertyFactory.SharedDefaults(type);

            if (type == UdtTypes.StructureElement)
            {
                return new StructureElementType(properties, this, scriptService, eventPublisher);
            }

            return new VariableType(properties, this, scriptService, eventPublisher);
        }

        /// <summary>
        /// Makes the same choice as the single-argument overload and forwards the VariableTypes
        /// value to the constructor.
        /// </summary>
        private VariableType CreateVariableType(UdtTypes udtType, VariableTypes varType )
        {
            var properties = propertyFactory.SharedDefaults(udtType); 
                
            if (udtType == UdtTypes.StructureElement)
            {
                return new StructureElementType(properties, varType, this, scriptService, eventPublisher);
            }

            return new VariableType(properties, varType, this, scriptService, eventPublisher);
        }

        #endregion
    }
}
