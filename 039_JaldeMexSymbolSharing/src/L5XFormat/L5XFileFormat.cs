using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml;
using JaldeMex.SymbolSharing.Utility;
using JaldeMex.SymbolSharing.L5XFormat;

namespace JaldeMex.SymbolSharing
{
    /// <summary>A data type of the L5X file, collected before it is loaded into the link.</summary>
    [DebuggerDisplay("Key :{ResolvingKey}, {KindOfDataType} , Done :{Done}")]
    public class SourceDataTypeElement
    {
        public string ResolvingKey;
        public XmlNode SourceLocation;
        public OriginOfDataType KindOfDataType = OriginOfDataType.Unknown;
        public DataTypeBase CorrespondingLoadedType;
        public bool Done;
        public bool IsNew;
        public string Signature;
    }

    /// <summary>A data type already in the link when the file is read again.</summary>
    [DebuggerDisplay("DataType = {TheDataType} , Done :{HasBeenUpdated}")]
    public class ExistingDataType
    {
        public DataTypeBase TheDataType;
        public bool HasBeenUpdated;
    }

    /// <summary>A symbol or a group already in the link when the file is read again.</summary>
    [DebuggerDisplay("ID = {TheSymbol.ID}, Name :{TheSymbol.Name} , UpDate :{HasBeenUpdated}")]
    public class ExistingSymbolListItem
    {
        public Symbol TheSymbol;
        public bool HasBeenUpdated;

        /// <summary>The entry for a symbol of the link; groups are kept apart.</summary>
        internal static ExistingSymbolListItem For(SymbolsListItem Item)
        {
            Symbol TheSymbol = Item as Symbol;
            return TheSymbol == null ? null : new ExistingSymbolListItem { TheSymbol = TheSymbol };
        }
    }

    /// <summary>A tag of the L5X file, collected before the link's symbols are loaded or updated.</summary>
    [DebuggerDisplay("Key = {ResolvingKey}, Name :{SymbolName} , Type :{DataTypeName}")]
    public class FutureSymbol
    {
        public string SymbolName;
        public string DataTypeName;
        public bool IsAlias;
        public bool IsSubSectionSymbol;
        public AccessMode AccessMode = AccessMode.Default;
        public L5XModule Module;
        public Dictionary<string, string> Description;
        public bool Done;
        /// <summary>The Tag node of the symbol in the file.</summary>
        public XmlNode SymbolDefinition;
        /// <summary>The program that holds the tag; empty for a controller tag.</summary>
        public string GroupName;

        /// <summary>Tags are found by their name.</summary>
        public string ResolvingKey => SymbolName;
    }

    /// <summary>The connection to an L5X file; the link takes the file's name.</summary>
    public class L5XFormatFileConnection : SimpleFileConnection
    {
        public L5XFormatFileConnection(SymbolsFormatAccess WhishedAccess) : base(WhishedAccess)
        {
        }

        /// <summary>The file name without folder and extension; "Unknown" when none is set.</summary>
        public string ConnectionLinkName => string.IsNullOrEmpty(IdentifierName) ? "Unknown" : System.IO.Path.GetFileNameWithoutExtension(IdentifierName);
    }

    /// <summary>An I/O module of the controller, whose tags go in a group of their own.</summary>
    [DebuggerDisplay("{ModuleName} in {ModuleParentName}")]
    public class L5XModule
    {
        /// <summary>The name of the module at the root of the controller's modules.</summary>
        public static string RooteModuleName;

        public string ModuleName;
        public string ModuleParentName;
        public bool HasSubModules;
    }

    /// <summary>A member of a structure as the L5X file gives it, before it is matched with the link's fields.</summary>
    [DebuggerDisplay("{FieldName}:{FieldTypeName} {FieldState}")]
    public class FieldInfo
    {
        public enum FieldStateType
        {
            NewField,
            ExsistingField,
        }

        public FieldInfo(string Name, string TypeName)
        {
            FieldName = Name;
            FieldTypeName = TypeName;
            FieldState = FieldStateType.NewField;
            FieldAccessMode = AccessMode.Default;
        }

        public string FieldName;
        public string FieldTypeName;
        public uint FieldOrder;
        public AccessMode FieldAccessMode;
        public MultiLanguageString FieldDesciption = new MultiLanguageString();
        public FieldStateType FieldState;
    }

    /// <summary>An L5X (RSLogix 5000) export, and the helpers that read its sections.</summary>
    public class L5XFile
    {
        /// <summary>The section of the file that holds a node.</summary>
        public enum SectionType
        {
            Unknown,
            Module,
            AddOnInstructionDefinition,
            Tag,
        }

        public L5XFile(XmlDocument TheDocument)
        {
            Document = TheDocument;
        }

        public XmlDocument Document { get; }

        /// <summary>
        /// Expands the '$' escapes of RSLogix texts: $N or $n a line break, $L $l a line feed,
        /// $R $r a carriage return, $T $t a tab, $P $p a form feed, $$ a '$', $' a quote and $hh
        /// the character of that hexadecimal code.
        /// </summary>
        public static string ExpendDescription(string Text)
        {
            if (string.IsNullOrEmpty(Text)) return Text;
            StringBuilder SB = new StringBuilder(Text.Length);
            for (int i = 0; i < Text.Length; i++)
            {
                char c = Text[i];
                if (c != '$' || i + 1 >= Text.Length) { SB.Append(c); continue; }
                char n = Text[i + 1];
                switch (n)
                {
                    case 'N': case 'n': SB.Append(Environment.NewLine); i++; break;
                    case 'L': case 'l': SB.Append('\n'); i++; break;
                    case 'R': case 'r': SB.Append('\r'); i++; break;
                    case 'T': case 't': SB.Append('\t'); i++; break;
                    case 'P': case 'p': SB.Append('\f'); i++; break;
                    case '$': SB.Append('$'); i++; break;
                    case '\'': SB.Append('\''); i++; break;
                    default:
                        int Code;
                        if (i + 2 < Text.Length && int.TryParse(Text.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out Code))
                        {
                            SB.Append((char)Code);
                            i += 2;
                        }
                        else SB.Append(c);
                        break;
                }
            }
            return SB.ToString();
        }

        /// <summary>
        /// Adds an alias tag to the list, by its IEC name, with the tag it stands for as its type;
        /// a second alias of the same name is ignored.
        /// </summary>
        public void AddToAliasSymbolList(Dictionary<string, FutureSymbol> AliasSymbolList, XmlNode TagNode, Func<XmlNode, AccessMode> GetAccessMode, Dictionary<string, string> Description)
        {
            FutureSymbol Alias = new FutureSymbol();
            Alias.SymbolName = Utilities.MakeItemNameIECCompatibleName(TagNode.Attributes["Name"].Value);
            Alias.DataTypeName = TagNode.Attributes["AliasFor"].Value;
            Alias.IsAlias = true;
            Alias.AccessMode = GetAccessMode(TagNode);
            Alias.Description = Description;
            if (!AliasSymbolList.ContainsKey(Alias.SymbolName)) AliasSymbolList.Add(Alias.SymbolName, Alias);
        }
    }
}

namespace JaldeMex.SymbolSharing.L5XFormat
{
    public partial class Module
    {
        public override IConnectionTo CreatesNewConnection(SymbolsFormatAccess WhisedAccess)
        {
            return new L5XFormatFileConnection(WhisedAccess);
        }
    }
}
