/*
 * Translates legacy property names into new names, using tables read from PropertyNameMapping.xml
 * in the application's running folder. The constructor turns each top-level XML element into one
 * PropertyMapper whose object type is the element name. Callers record object names with their
 * types through AddPropertyParent or AddPropertyParents. A lookup by name first finds the type,
 * then tries the NonBindable table, the type's own table and finally the Common table. The table
 * list is static and is rebuilt by every new instance.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Bellero.LanreLix.Classes.V30.Model;

namespace Bellero.LanreLix.Classes.V30
{
    class PropertyMapperService: IPropertyMapperService
    {
        /// <summary>
        /// Static, so every instance shares one list. Constructing another PropertyMapperService
        /// replaces it for all existing instances.
        /// </summary>
        static IList<PropertyMapper> _propertyMapList;
        private readonly IDomainLayer _domainLayer;
        /// <summary>
        /// Object name to object type, filled by the AddPropertyParent calls of this instance.
        /// </summary>
        private readonly Dictionary<string, string> _objectPropertyMap;


        public PropertyMapperService(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
            _objectPropertyMap = new Dictionary<string, string>();
            _propertyMapList = new List<PropertyMapper>();
            ReadPropertyMapper();
        }

        /// <summary>
        /// Add Parent Type corresponding to each Migration object
        /// </summary>
        /// <param name="parentName"></param>
        /// <param name="type"></param>
        public void AddPropertyParent(string parentName, string type)
        {
            // A new name is added, and an existing name takes the latest type. Example:
            // ("Button1", "Button") then ("Button1", "Lamp") leaves "Lamp". A null name throws
            // ArgumentNullException from the dictionary.
            if (!_objectPropertyMap.ContainsKey(parentName))
            {
                _objectPropertyMap.Add(parentName, type);
            }
            else
            {
                if (_objectPropertyMap.ContainsKey(parentName))
                {
                    if (_objectPropertyMap[parentName] != type)
                    {
                        _objectPropertyMap[parentName] = type;
                    }
                }
            }
        }

        /// <summary>
        /// Adds each pair in turn through AddPropertyParent, so existing names are overwritten with
        /// the new type.
        /// </summary>
        public void AddPropertyParents(Dictionary<string, string> parents)
        {
            foreach (var keyValuePair in parents)
            {
                AddPropertyParent(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Get Mapped property by passing Parent name and Old Property Name
        /// </summary>
        /// <param name="parentName"></param>
        /// <param name="oldPropertyName"></param>
        /// <returns></returns>
        public string GetMappedPropertyByParentName(string parentName, string oldPropertyName)
        {
            // An unregistered name returns null at once; not even the Common table is consulted.
            var parentType = GetParentTypeByName(parentName);

            if (parentType == null)
            {
                return null;
            }
            return GetMappedPropertyByParentType(parentType, oldPropertyName);
        }

        /// <summary>
        /// Return Mapped Property against Old Property Name for Imagine..
        /// </summary>
        /// <param name="parentType"></param>
        /// <param name="oldPropertyName"></param>
        /// <returns></returns>
        public string GetMappedPropertyByParentType(string parentType, string oldPropertyName)
        {
            // The NonBindable table is checked first, so a name listed there returns "NonBindable"
            // for every type, even when the type's table maps it.
            if (IsItNonBindableProperty(parentType, oldPropertyName))
            {
                return "NonBindable";
            }

            // Only the first table whose ObjectType equals the type is used. A null result, from a
            // missing table or a missing name, falls through to Common.
            var mappedName =_propertyMapList.FirstOrDefault(x => x.ObjectType == parentType)?.GetMappedName(oldPropertyName);

            if (mappedName != null)
            {
                return mappedName;
            }

            // The Common table is the fallback. Null means that neither the type table nor Common
            // knows the name.
            mappedName = _propertyMapList.FirstOrDefault(x => x.ObjectType == "Common")?.GetMappedName(oldPropertyName);

            return mappedName;
        }

        public string GetParentTypeByName(string parentName)
        {
            if (!_objectPropertyMap.ContainsKey(parentName))
            {
                return null;
            }
            return _objectPropertyMap[parentName];
        }

        bool IsItNonBindableProperty(string parentName, string oldPropertyName)
        {
            // Only the table named NonBindable is checked, whatever the type passed in. A listed
            // name counts as non-bindable whatever it maps to, unless its mapped value is null.
            return _propertyMapList.FirstOrDefault(x => x.ObjectType == "NonBindable")?.GetMappedName(oldPropertyName) != null;
        }

        // Read PropertyNameMapping.xml and fill _propertyMapList
        private void ReadPropertyMapper()
        {
            var doc = new XmlDocument();
            // The path is the running folder plus "\PropertyNameMapping.xml". A missing or
            // malformed file throws out of the constructor, which fails RegisterServices at the
            // "PropertyMapperService" step.
            doc.Load(_domainLayer.ProjectService.ApplicationEnvService.ApplicationRunningPath + @"\PropertyNameMapping.xml");
            // With no root element there are no tables. Every lookup then returns null, except for
            // names registered by AddPropertyParent, which also return null after the tables are
            // tried.
            var root = doc.DocumentElement?.ChildNodes;
            if (root == null)
            {
                return;
            }

            // Every child of the root, and every grandchild, must be an element. The XmlElement
            // casts in these loops throw on comments or text nodes.
            foreach (XmlElement objectTypeElement in root)
            {
                var propertyMapObj = new PropertyMapper { ObjectType = objectTypeElement.Name };
                foreach (XmlElement mappingElement in objectTypeElement.ChildNodes)
                {
                    // The ID attribute gives the old name and the element text the new one. For
                    // example, a child with ID="BackColor" and text "Background" under a Button
                    // element maps BackColor to Background for Button. A missing ID attribute
                    // throws.
                    propertyMapObj.AddMapping(mappingElement.Attributes["ID"].InnerText, mappingElement.InnerText);
                }
                _propertyMapList.Add(propertyMapObj);
            }
        }
    }
}
