/*
 * Classes mapped by XmlSerializer onto a TypeDefinitions document: each TypeDefinition has a name,
 * a PropertyInfo list of properties with rules and conditions, and a UiLayout of fields whose
 * items carry an identity string and a value. Element names come from the attributes, not from the
 * C# names; for example UILayout reads the UiLayout element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// XmlRoot on these classes applies only when one is the document root; when nested, each
    /// element takes its name from the XmlElement on the referring member.
    /// </summary>
    [XmlRoot(ElementName = "XmlString")]
    public class XmlString
    {

        /// <summary>
        /// IsNullable writes a null value as an element marked xsi:nil rather than omitting it.
        /// </summary>
        [XmlElement(ElementName = "StringID", IsNullable = true)]
        public string StringID { get; set; }

        [XmlElement(ElementName = "Text", IsNullable = true)]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Identity")]
    public class Identity
    {

        [XmlElement(ElementName = "String")]
        public XmlString String { get; set; }
    }

    [XmlRoot(ElementName = "Item")]
    public class Item
    {

        [XmlElement(ElementName = "Identity")]
        public Identity Identity { get; set; }

        [XmlElement(ElementName = "Value")]
        public string Value { get; set; }
    }

    [XmlRoot(ElementName = "Items")]
    public class Items
    {

        /// <summary>
        /// XmlElement on a list maps repeated Item elements directly under Items, with no extra
        /// wrapper element.
        /// </summary>
        [XmlElement(ElementName = "Item")]
        public List<Item> Item { get; set; }
    }

    [XmlRoot(ElementName = "Field")]
    public class XmlField
    {

        [XmlElement(ElementName = "Identity")]
        public Identity Identity { get; set; }

        [XmlElement(ElementName = "Type")]
        public string Type { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Order and Type stay raw strings; nothing here parses them.
        /// </summary>
        [XmlElement(ElementName = "Order")]
        public string Order { get; set; }

        [XmlElement(ElementName = "Items")]
        public Items Items { get; set; }
    }

    [XmlRoot(ElementName = "Fields")]
    public class Fields
    {

        [XmlElement(ElementName = "Field")]
        public List<XmlField> Field { get; set; }
    }

    [XmlRoot(ElementName = "UiLayout")]
    public class UiLayout
    {

        [XmlElement(ElementName = "Fields")]
        public Fields Fields { get; set; }
    }

    [XmlRoot(ElementName = "Rule")]
    public class Rule
    {

        [XmlElement(ElementName = "Text")]
        public string Text { get; set; }

        /// <summary>
        /// Read from the type attribute of the Rule element, while Text is a child element.
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }
    }

    [XmlRoot(ElementName = "Condition")]
    public class XmlCondition
    {

        /// <summary>
        /// Conditions hold Property elements and properties hold Condition elements, so the two
        /// form a nested tree of any depth.
        /// </summary>
        [XmlElement(ElementName = "Property")]
        public List<XmlProperty> Property { get; set; }

        [XmlElement(ElementName = "Value")]
        public string Value { get; set; }

        /// <summary>
        /// The operator attribute is kept as its raw text.
        /// </summary>
        [XmlAttribute(AttributeName = "operator")]
        public string Operator { get; set; }
    }

    [XmlRoot(ElementName = "Property")]
    public class XmlProperty
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Rule")]
        public Rule Rule { get; set; }

        [XmlElement(ElementName = "Type")]
        public string Type { get; set; }

        [XmlElement(ElementName = "Default")]
        public string Default { get; set; }

        [XmlElement(ElementName = "Value")]
        public string Value { get; set; }

        [XmlElement(ElementName = "Condition")]
        public List<XmlCondition> Condition { get; set; }

        [XmlElement(ElementName = "UiPath")]
        public string UiPath { get; set; }
    }

    [XmlRoot(ElementName = "PropertyInfo")]
    public class XmlPropertyInfo
    {

        [XmlElement(ElementName = "Property")]
        public List<XmlProperty> Property { get; set; }

        /// <summary>The keys under which a driver's description lists its properties, its equipment and its conditions.</summary>
        public const string Properties = "Properties";
        /// <summary>
        /// XmlSerializer skips const fields, so these keys never appear in the XML mapping.
        /// </summary>
        public const string Children = "Children";
        public const string Conditions = "Conditions";
    }

    [XmlRoot(ElementName = "TypeDefinition")]
    public class TypeDefinition
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "PropertyInfo")]
        public XmlPropertyInfo PropertyInfo { get; set; }

        [XmlElement(ElementName = "UiLayout")]
        public UiLayout UILayout { get; set; }
    }

    /// <summary>
    /// The document root must be in the namespace given here for deserialization to match it.
    /// </summary>
    [XmlRoot(ElementName = "TypeDefinitions", Namespace = "ts.vendor.example/$Drives/ControlBuild_PT/Runtime")]
    public class TypeDefinitions
    {

        [XmlElement(ElementName = "TypeDefinition")]
        public List<TypeDefinition> TypeDefinition { get; set; }
    }
}
