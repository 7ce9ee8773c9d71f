using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace JaldeMex.SymbolSharing.Utility
{
    /// <summary>Conversions between IEC 61131 names and values and the kinds of the model.</summary>
    public static class Utilities
    {
        /// <summary>
        /// The kind of an IEC 61131 elementary type name ("INT", "REAL", "STRING"); Undefined when
        /// the name is not an elementary type. IgnoreCase accepts "Int" or "int" as well.
        /// </summary>
        public static DataTypeKind ConvertIEC61131SimpleDataTypeToBrickDataType(string TypeName, bool IgnoreCase = false)
        {
            if (TypeName == null) return DataTypeKind.Undefined;
            string Name = TypeName.Trim();
            if (IgnoreCase) Name = Name.ToUpperInvariant();
            switch (Name)
            {
                case "BOOL": case "BIT": case "EBOOL": return DataTypeKind.BOOL;
                case "SINT": return DataTypeKind.SINT;
                case "USINT": case "BYTE": return DataTypeKind.USINT;
                case "CHAR": return DataTypeKind.CHAR;
                case "INT": return DataTypeKind.INT;
                case "UINT": return DataTypeKind.UINT;
                case "WORD": return DataTypeKind.WORD;
                case "DINT": return DataTypeKind.DINT;
                case "UDINT": return DataTypeKind.UDINT;
                case "DWORD": return DataTypeKind.DWORD;
                case "LINT": return DataTypeKind.LINT;
                case "ULINT": case "LWORD": return DataTypeKind.ULINT;
                case "REAL": return DataTypeKind.REAL;
                case "LREAL": return DataTypeKind.LREAL;
                case "STRING": return DataTypeKind.STRING;
                case "WSTRING": return DataTypeKind.WSTRING;
                case "TIME": return DataTypeKind.TIME;
                case "DATE": return DataTypeKind.DATE;
                case "TOD": case "TIME_OF_DAY": return DataTypeKind.TOD;
                case "DT": case "DATE_AND_TIME": return DataTypeKind.LTOD;
            }
            return DataTypeKind.Undefined;
        }

        /// <summary>
        /// The value of the text for the kind, as the .NET type that holds that kind (short for
        /// INT, float for REAL, ...). Throws FormatException or OverflowException on a bad text.
        /// </summary>
        public static object MakeValueForType(string Text, DataTypeKind Kind)
        {
            CultureInfo C = CultureInfo.InvariantCulture;
            string T = Text?.Trim();
            switch (Kind)
            {
                case DataTypeKind.BOOL: return T == "1" || string.Equals(T, "TRUE", StringComparison.OrdinalIgnoreCase);
                case DataTypeKind.SINT: return sbyte.Parse(T, C);
                case DataTypeKind.USINT: return byte.Parse(T, C);
                case DataTypeKind.CHAR: return string.IsNullOrEmpty(T) ? '\0' : T[0];
                case DataTypeKind.INT: return short.Parse(T, C);
                case DataTypeKind.UINT: case DataTypeKind.WORD: return ushort.Parse(T, C);
                case DataTypeKind.DINT: return int.Parse(T, C);
                case DataTypeKind.UDINT: case DataTypeKind.DWORD: return uint.Parse(T, C);
                case DataTypeKind.LINT: return long.Parse(T, C);
                case DataTypeKind.ULINT: return ulong.Parse(T, C);
                case DataTypeKind.REAL: return float.Parse(T, NumberStyles.Float, C);
                case DataTypeKind.LREAL: return double.Parse(T, NumberStyles.Float, C);
                case DataTypeKind.TIME: case DataTypeKind.DATE: case DataTypeKind.TOD: case DataTypeKind.LTOD: return long.Parse(T, C);
            }
            return Text;
        }

        /// <summary>A name that IEC 61131 accepts: letters, digits and '_', not starting with a digit.</summary>
        public static string MakeItemNameIECCompatibleName(string Name)
        {
            if (string.IsNullOrEmpty(Name)) return "_";
            StringBuilder SB = new StringBuilder(Name.Length + 1);
            foreach (char c in Name)
                SB.Append(c < 128 && (char.IsLetterOrDigit(c) || c == '_') ? c : '_');
            if (char.IsDigit(SB[0])) SB.Insert(0, '_');
            return SB.ToString();
        }

        private static int Compare(object Value1, object Value2, DataTypeKind Kind)
        {
            switch (Kind)
            {
                case DataTypeKind.REAL:
                case DataTypeKind.LREAL:
                    return Convert.ToDouble(Value1, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(Value2, CultureInfo.InvariantCulture));
                case DataTypeKind.ULINT:
                    return Convert.ToUInt64(Value1, CultureInfo.InvariantCulture).CompareTo(Convert.ToUInt64(Value2, CultureInfo.InvariantCulture));
                case DataTypeKind.STRING:
                case DataTypeKind.WSTRING:
                    return string.CompareOrdinal(Convert.ToString(Value1, CultureInfo.InvariantCulture), Convert.ToString(Value2, CultureInfo.InvariantCulture));
                default:
                    return Convert.ToInt64(Value1, CultureInfo.InvariantCulture).CompareTo(Convert.ToInt64(Value2, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Value1 &lt; Value2, both compared as values of the kind.</summary>
        public static bool TypedValue1IsLowerThanValue2(object Value1, object Value2, DataTypeKind Kind) => Compare(Value1, Value2, Kind) < 0;

        public static bool TypedValuesAreEqual(object Value1, object Value2, DataTypeKind Kind) => Compare(Value1, Value2, Kind) == 0;
    }

    /// <summary>Helpers on XML nodes.</summary>
    public static class XmlUtiliies
    {
        /// <summary>The path of the node from the root, e.g. "/Root/Types/Type[2]".</summary>
        public static string GetXPathOfNode(XmlNode Node)
        {
            if (Node == null) return string.Empty;
            if (Node.NodeType == XmlNodeType.Attribute)
                return GetXPathOfNode(((XmlAttribute)Node).OwnerElement) + "/@" + Node.Name;
            if (Node.ParentNode == null || Node.ParentNode.NodeType == XmlNodeType.Document) return "/" + Node.Name;
            int Index = 1;
            for (XmlNode S = Node.PreviousSibling; S != null; S = S.PreviousSibling)
                if (S.Name == Node.Name) Index++;
            return GetXPathOfNode(Node.ParentNode) + "/" + Node.Name + "[" + Index + "]";
        }

        /// <summary>Turns the XML escapes of a text (&amp;lt; &amp;amp; ...) back into characters.</summary>
        public static string UnEscapeFromXml(string Text)
        {
            if (string.IsNullOrEmpty(Text) || Text.IndexOf('&') < 0) return Text;
            XmlDocument Doc = new XmlDocument();
            XmlElement E = Doc.CreateElement("t");
            E.InnerXml = Text;
            return E.InnerText;
        }
    }
}
