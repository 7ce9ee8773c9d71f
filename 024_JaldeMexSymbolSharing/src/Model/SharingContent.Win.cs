using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// The sharing content of an application (its project file): every link with its format, its
    /// source or target and its information. A link read from a source is read again when the
    /// content is restored; the symbols of a link of the application's own are kept in the file.
    /// </summary>
    public static partial class SymbolsSharingManager
    {
        /// <summary>Writes every link to the file.</summary>
        public static void SaveSharingContent(string FileName)
        {
            string Folder = Path.GetDirectoryName(Path.GetFullPath(FileName));
            XmlDocument Doc = new XmlDocument();
            XmlElement Root = Doc.CreateElement("SharingContent");
            Root.SetAttribute("Version", "1");
            Doc.AppendChild(Root);
            foreach (ISymbolsLink TheLink in LinkList)
            {
                XmlElement L = Doc.CreateElement("Link");
                L.SetAttribute("Name", TheLink.Name);
                L.SetAttribute("Format", TheLink.Format != null ? TheLink.Format.ID : string.Empty);
                L.SetAttribute("UpdateMode", TheLink.UpdateMode.ToString());
                L.SetAttribute("Manufacturer", TheLink.Manufacturer);
                L.SetAttribute("EngineeringTool", TheLink.EngineeringTool);
                L.SetAttribute("ApplicativeID", TheLink.ApplicativeID);
                L.SetAttribute("ApplicativeVersion", TheLink.ApplicativeVersion);
                L.SetAttribute("Status", TheLink.SymbolsLinkSourceApplicativeStatus.ToString());
                WriteTexts(L, "Comment", TheLink.Comment);
                IConnectionTo C = TheLink.Connection;
                if (C != null)
                {
                    XmlElement Con = Doc.CreateElement("Connection");
                    string Identifier = C.IdentifierName ?? string.Empty;
                    if (C.IsRelativeConnection && Path.IsPathRooted(Identifier)) Identifier = MakeRelative(Folder, Identifier);
                    Con.SetAttribute("Identifier", Identifier);
                    Con.SetAttribute("Relative", C.IsRelativeConnection ? "true" : "false");
                    Con.SetAttribute("Direction", C.Direction.ToString());
                    Con.SetAttribute("Source", IsReadFromSource(TheLink) ? "true" : "false");
                    foreach (ConnectionParameter P in C.Parameters)
                    {
                        XmlElement Prm = Doc.CreateElement("Parameter");
                        Prm.SetAttribute("Name", P.Name ?? string.Empty);
                        Prm.SetAttribute("Value", P.Value ?? string.Empty);
                        Con.AppendChild(Prm);
                    }
                    L.AppendChild(Con);
                }
                if (!IsReadFromSource(TheLink)) WriteSymbols(L, TheLink.Symbols);
                Root.AppendChild(L);
            }
            Doc.Save(FileName);
        }

        /// <summary>
        /// Closes every link and makes again those of the file: a link of a source is read from it,
        /// the others get the symbols kept in the file. A link whose format is unknown or whose
        /// source can't be read is reported through OnError and still made, with its data error.
        /// </summary>
        public static void RestoreSharingContentAndCheck(string FileName)
        {
            Clear();
            string Folder = Path.GetDirectoryName(Path.GetFullPath(FileName));
            XmlDocument Doc = new XmlDocument();
            Doc.XmlResolver = null;
            Doc.Load(FileName);
            foreach (XmlElement L in Doc.DocumentElement.SelectNodes("Link"))
            {
                ISymbolsLink TheLink = RestoreLink(L, Folder);
                if (TheLink == null) continue;
                TheLink.Manufacturer = L.GetAttribute("Manufacturer");
                TheLink.EngineeringTool = L.GetAttribute("EngineeringTool");
                TheLink.ApplicativeID = L.GetAttribute("ApplicativeID");
                TheLink.ApplicativeVersion = L.GetAttribute("ApplicativeVersion");
                SymbolsLinkSourceApplicativeStatus Status;
                if (Enum.TryParse(L.GetAttribute("Status"), out Status)) TheLink.SymbolsLinkSourceApplicativeStatus = Status;
                SymbolsLinkUpdateMode Mode;
                if (Enum.TryParse(L.GetAttribute("UpdateMode"), out Mode)) TheLink.UpdateMode = Mode;
                MultiLanguageString Comment = ReadTexts(L, "Comment");
                if (Comment.Count > 0) TheLink.Comment = Comment;
                TheLink.Name = L.GetAttribute("Name");
            }
        }

        private static ISymbolsLink RestoreLink(XmlElement L, string Folder)
        {
            string FormatID = L.GetAttribute("Format");
            XmlElement Con = L["Connection"];
            XmlElement Content = L["Symbols"];
            if (string.IsNullOrEmpty(FormatID) || Con == null)
            {
                ISymbolsLink Internal = CreatesInternalSourceLink(L.GetAttribute("Name"));
                if (Content != null) ReadSymbols(Content, (IInternalSymbolsLink)Internal, null);
                return Internal;
            }
            LinkFormat TheFormat = ListOfSupportedFormat.GetByID(FormatID);
            if (TheFormat == null)
            {
                RaiseError(ErrorCodes.NonCompatibleLink, "Unknown format " + FormatID + " of the link " + L.GetAttribute("Name"));
                return null;
            }
            SymbolsFormatAccess Direction;
            if (!Enum.TryParse(Con.GetAttribute("Direction"), out Direction)) Direction = TheFormat.FormatAccess;
            string Identifier = Con.GetAttribute("Identifier");
            bool Relative = Con.GetAttribute("Relative") == "true";
            if (Relative && !Path.IsPathRooted(Identifier)) Identifier = Path.GetFullPath(Path.Combine(Folder, Identifier));
            bool FromSource = Con.GetAttribute("Source") == "true";
            if (FromSource)
            {
                LinkFactory Factory = new LinkFactory();
                if (!Factory.SelectLinkFormat(FormatID)) return null;
                Factory.Connection.IsRelativeConnection = Relative;
                SetParameters(Factory.Connection, Con);
                Factory.Connection.IdentifierName = Identifier;
                return Factory.CreatesTheLink(L.GetAttribute("Name"), null, true);
            }
            // A link written to a target: its symbols come from the file, it writes to the target.
            SymbolsLink Target = (SymbolsLink)CreatesInternalSourceLink(L.GetAttribute("Name"));
            if (Content != null) ReadSymbols(Content, Target, null);
            IConnectionTo TheConnection = Target.GetVirginConnection(TheFormat, Direction);
            TheConnection.IsRelativeConnection = Relative;
            SetParameters(TheConnection, Con);
            TheConnection.IdentifierName = Identifier;
            Target.AttachTarget(TheFormat, TheConnection);
            return Target;
        }

        /// <summary>A link read from its source is read again; one written to a target keeps its symbols in the file.</summary>
        private static bool IsReadFromSource(ISymbolsLink TheLink)
        {
            return TheLink.Format != null && TheLink.Connection != null && TheLink.Format.CanSubscribe
                && TheLink.State != SymbolsLinkState.TARGET_CONNECTED;
        }

        private static void SetParameters(IConnectionTo TheConnection, XmlElement Con)
        {
            foreach (XmlElement Prm in Con.SelectNodes("Parameter"))
            {
                ConnectionParameter P = TheConnection.Parameters[Prm.GetAttribute("Name")];
                if (P != null && !P.ForceLock) P.Value = Prm.GetAttribute("Value");
            }
        }

        private static string MakeRelative(string Folder, string FullPath)
        {
            Uri From = new Uri(Folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? Folder : Folder + Path.DirectorySeparatorChar);
            Uri To = new Uri(FullPath);
            if (From.Scheme != To.Scheme) return FullPath;
            return Uri.UnescapeDataString(From.MakeRelativeUri(To).ToString()).Replace('/', Path.DirectorySeparatorChar);
        }

        private static void WriteTexts(XmlElement Parent, string Name, MultiLanguageString Texts)
        {
            if (Texts == null) return;
            foreach (KeyValuePair<string, string> Text in Texts)
            {
                XmlElement T = Parent.OwnerDocument.CreateElement(Name);
                T.SetAttribute("Language", Text.Key);
                T.InnerText = Text.Value ?? string.Empty;
                Parent.AppendChild(T);
            }
        }

        private static MultiLanguageString ReadTexts(XmlElement Parent, string Name)
        {
            MultiLanguageString Result = new MultiLanguageString();
            foreach (XmlElement T in Parent.SelectNodes(Name)) Result.SetString(T.InnerText, T.GetAttribute("Language"));
            return Result;
        }

        /// <summary>The groups and the symbols of basic kinds of the list, with name, kind, access and comment.</summary>
        private static void WriteSymbols(XmlElement Parent, SymbolList TheList)
        {
            XmlElement List = Parent.OwnerDocument.CreateElement("Symbols");
            foreach (SymbolsListItem Item in TheList)
            {
                SymbolsGroup G = Item as SymbolsGroup;
                Symbol S = Item as Symbol;
                XmlElement E;
                if (G != null)
                {
                    E = Parent.OwnerDocument.CreateElement("Group");
                    WriteSymbols(E, G.Symbols);
                }
                else if (S != null)
                {
                    E = Parent.OwnerDocument.CreateElement("Symbol");
                    E.SetAttribute("Kind", S.DataTypeKind.ToString());
                    E.SetAttribute("Access", S.Access.ToString());
                    E.SetAttribute("StringLength", S.StringLength.ToString(CultureInfo.InvariantCulture));
                }
                else continue;
                E.SetAttribute("Name", Item.Name ?? string.Empty);
                WriteTexts(E, "Comment", Item.Comment);
                List.AppendChild(E);
            }
            Parent.AppendChild(List);
        }

        private static void ReadSymbols(XmlElement List, IInternalSymbolsLink TheLink, SymbolsGroup Owner)
        {
            foreach (XmlElement E in List.ChildNodes)
            {
                SymbolsListItem Item;
                if (E.Name == "Group")
                {
                    SymbolsGroup G = new SymbolsGroup(TheLink, Owner, TheLink.GetNewUniqueID("G"), E.GetAttribute("Name"));
                    XmlElement Sub = E["Symbols"];
                    if (Sub != null) ReadSymbols(Sub, TheLink, G);
                    Item = G;
                }
                else if (E.Name == "Symbol")
                {
                    DataTypeKind Kind;
                    if (!Enum.TryParse(E.GetAttribute("Kind"), out Kind)) Kind = DataTypeKind.Unknown;
                    Symbol S = new Symbol(TheLink, Owner, TheLink.GetNewUniqueID("S"), Kind, E.GetAttribute("Name"));
                    AccessMode Access;
                    if (Enum.TryParse(E.GetAttribute("Access"), out Access)) S.Access = Access;
                    int Length;
                    if (int.TryParse(E.GetAttribute("StringLength"), NumberStyles.Integer, CultureInfo.InvariantCulture, out Length) && Length > 0) S.StringLength = Length;
                    Item = S;
                }
                else continue;
                foreach (XmlElement T in E.SelectNodes("Comment")) Item.Comment.SetString(T.InnerText, T.GetAttribute("Language"));
            }
        }
    }

    public partial class SymbolsLink
    {
        /// <summary>Makes the link write to the target, without writing yet.</summary>
        internal void AttachTarget(LinkFormat TheFormat, IConnectionTo TheConnection)
        {
            IModuleExtension TheModule = TakeModuleFor(TheFormat, TheConnection);
            _Module?.Dispose();
            _Format = TheFormat;
            _Connection = TheConnection;
            AttachModule(TheModule);
        }
    }
}
