using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using JaldeMex.SymbolSharing.Logging;

namespace JaldeMex.SymbolSharing
{
    public delegate void FormatEventHandler(object Sender, LinkFormat TheFormat);
    public delegate void LinksGroupEventHandler(SymbolsLinkGroup TheGroup);

    /// <summary>A named group of links of the engine.</summary>
    public partial class SymbolsLinkGroup
    {
        public SymbolsLinkGroup(string TheName)
        {
            Name = TheName;
        }

        public string Name { get; }
    }

    public partial class SymbolsLinkList
    {
        private readonly Dictionary<ISymbolsLink, SymbolsLinkGroup> _Groups = new Dictionary<ISymbolsLink, SymbolsLinkGroup>();

        /// <summary>The group that holds the link; null when it stands in none.</summary>
        public SymbolsLinkGroup GroupOf(ISymbolsLink TheLink)
        {
            SymbolsLinkGroup G;
            return TheLink != null && _Groups.TryGetValue(TheLink, out G) ? G : null;
        }

        internal void SetGroup(ISymbolsLink TheLink, SymbolsLinkGroup TheGroup)
        {
            if (TheGroup == null) _Groups.Remove(TheLink);
            else _Groups[TheLink] = TheGroup;
        }

        /// <summary>Removes the links of the group, or every link when the group is null.</summary>
        public void Clear(SymbolsLinkGroup TheGroup)
        {
            foreach (ISymbolsLink L in this.Cast<ISymbolsLink>().ToList())
                if (TheGroup == null || GroupOf(L) == TheGroup) Remove(L);
        }
    }

    public static partial class SymbolsSharingManager
    {
        private static int _EventsSuspended;

        public static event LinkEventHandler OnLinkAdded;
        public static event LinkEventHandler OnLinkRemoving;
        public static event LinkEventHandler OnLinkRemoved;
        public static event FormatEventHandler OnAvailableFormatAdded;
        public static event FormatEventHandler OnAvailableFormatChanged;
        public static event FormatEventHandler OnAvailableFormatRemoved;
        public static event LinksGroupEventHandler OnLinksGroupAdded;
        public static event LinksGroupEventHandler OnLinksGroupRemoving;
        public static event EventHandler OnRestoreSharingContentCompleted;
        public static event EventHandler OnSaveSharingContentCompleted;

        /// <summary>The log file of the engine and its modules; empty turns logging off.</summary>
        public static string LogFileName
        {
            get { return LogHelper.LogFileName; }
            set { LogHelper.LogFileName = value; }
        }

        /// <summary>The update mode that new links take.</summary>
        public static SymbolsLinkUpdateMode DefaultLinkUpdateMode { get; set; } = SymbolsLinkUpdateMode.ON_DEMAND;

        /// <summary>
        /// The public key that the program using the engine must be signed with; null when no key
        /// is required.
        /// </summary>
        public static byte[] Extender { get; set; }

        /// <summary>True when no key is required, or the program is signed with the required one.</summary>
        public static bool SecurityPassed
        {
            get
            {
                if (Extender == null) return true;
                Assembly Program = Assembly.GetEntryAssembly();
                byte[] Key = Program?.GetName().GetPublicKey();
                return Key != null && Key.Length > 0 && Key.SequenceEqual(Extender);
            }
        }

        /// <summary>Stops the link events until ResumeEvents is called as many times.</summary>
        public static void SuspendEvents()
        {
            _EventsSuspended++;
        }

        public static void ResumeEvents()
        {
            if (_EventsSuspended > 0) _EventsSuspended--;
        }

        private static bool EventsOn => _EventsSuspended == 0;

        internal static void RaiseLinkAdded(ISymbolsLink TheLink)
        {
            if (EventsOn) OnLinkAdded?.Invoke(null, TheLink);
        }

        internal static void RaiseLinkRemoving(ISymbolsLink TheLink)
        {
            if (EventsOn) OnLinkRemoving?.Invoke(null, TheLink);
        }

        internal static void RaiseLinkRemoved(ISymbolsLink TheLink)
        {
            if (EventsOn) OnLinkRemoved?.Invoke(null, TheLink);
        }

        internal static void RaiseFormatsLoaded(LinkFormatList Formats)
        {
            foreach (LinkFormat F in Formats) OnAvailableFormatAdded?.Invoke(null, F);
        }

        /// <summary>Removes every link.</summary>
        public static void Clear()
        {
            _LinkList.Clear(null);
        }

        /// <summary>
        /// Writes the links to a project file: for each, its format, its source or destination,
        /// the connection's parameters, its name and its update mode.
        /// </summary>
        public static void SaveSharingContent(string FileName)
        {
            XmlDocument Doc = new XmlDocument();
            XmlElement Root = Doc.CreateElement("SymbolSharingContent");
            Doc.AppendChild(Root);
            foreach (ISymbolsLink Link in _LinkList)
            {
                if (Link.Format == null || Link.Connection == null) continue;
                XmlElement L = Doc.CreateElement("Link");
                L.SetAttribute("Format", Link.Format.ID);
                L.SetAttribute("Name", Link.Name ?? string.Empty);
                L.SetAttribute("Identifier", Link.Connection.IdentifierName ?? string.Empty);
                L.SetAttribute("UpdateMode", Link.UpdateMode.ToString());
                SymbolsLinkGroup G = _LinkList.GroupOf(Link);
                if (G != null) L.SetAttribute("Group", G.Name);
                foreach (ConnectionParameter P in Link.Connection.Parameters)
                {
                    XmlElement E = Doc.CreateElement("Parameter");
                    E.SetAttribute("Name", P.Name);
                    E.SetAttribute("Value", P.Value ?? string.Empty);
                    L.AppendChild(E);
                }
                Root.AppendChild(L);
            }
            Doc.Save(FileName);
            OnSaveSharingContentCompleted?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the links by those of a project file and reads each source again; a link
        /// whose format is not installed is reported through OnError and left out.
        /// </summary>
        public static void RestoreSharingContentAndCheck(string FileName)
        {
            Clear();
            XmlDocument Doc = new XmlDocument();
            Doc.XmlResolver = null;
            Doc.Load(FileName);
            Dictionary<string, SymbolsLinkGroup> Groups = new Dictionary<string, SymbolsLinkGroup>();
            foreach (XmlElement L in Doc.DocumentElement.SelectNodes("Link"))
            {
                string FormatID = L.GetAttribute("Format");
                if (ListOfSupportedFormat.GetByID(FormatID) == null)
                {
                    RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, "Format " + FormatID + " not installed, link " + L.GetAttribute("Name") + " not restored");
                    continue;
                }
                ConnectionParameterSettingList Parameters = new ConnectionParameterSettingList();
                foreach (XmlElement P in L.SelectNodes("Parameter")) Parameters[P.GetAttribute("Name")] = P.GetAttribute("Value");
                ISymbolsLink Link = CreatesInternalSourceLink(L.GetAttribute("Name"), FormatID, L.GetAttribute("Identifier"), Parameters);
                if (Link == null) continue;
                SymbolsLinkUpdateMode Mode;
                if (Enum.TryParse(L.GetAttribute("UpdateMode"), out Mode)) Link.UpdateMode = Mode;
                string GroupName = L.GetAttribute("Group");
                if (!string.IsNullOrEmpty(GroupName))
                {
                    SymbolsLinkGroup G;
                    if (!Groups.TryGetValue(GroupName, out G))
                    {
                        G = new SymbolsLinkGroup(GroupName);
                        Groups.Add(GroupName, G);
                        OnLinksGroupAdded?.Invoke(G);
                    }
                    _LinkList.SetGroup(Link, G);
                }
            }
            OnRestoreSharingContentCompleted?.Invoke(null, EventArgs.Empty);
        }
    }
}
