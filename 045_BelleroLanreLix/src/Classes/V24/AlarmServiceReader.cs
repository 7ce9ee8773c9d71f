/*
 * Loads the alarm service XML of the current target from the project cache into an XPath
 * navigator. Initialize opens Project\<escaped target>\AlarmService.XML, parses it fully into
 * memory and then counts AlarmRecord and AlarmGroup elements into TotalItemsToMigrate. The system
 * error group properties query that same navigator, so they work only after Initialize has run.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IAlarmServiceReader = Interfaces.V24.IAlarmServiceReader;

    internal class AlarmServiceReader : IAlarmServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Properties

        /// <summary>
        /// True when the document has a SystemErrorGroup element under Alarms; only the element's
        /// presence is tested, not its content.
        /// </summary>
        public bool IsSystemErrorGroupEnabled => ServiceXmlNavigator.SelectSingleNode("/SoImagine/Services/Alarms/SystemErrorGroup") != null;

        public XPathNavigator ServiceXmlNavigator
        {
            get;
            private set;
        }

        public string SystemErrorGroupName
        {
            get
            {
                // Without the group the name is the empty string rather than null, so callers can
                // compare it without a null check.
                if (IsSystemErrorGroupEnabled)
                {
                    return ServiceXmlNavigator.SelectNode("/SoImagine/Services/Alarms/SystemErrorGroup/{Name}").Value;
                }
                return string.Empty;
            }
        }

        public int TotalItemsToMigrate { get; private set; }

        #endregion Properties

        #region Constructors

        public AlarmServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
        {
            _targetName = projectServiceReader.TargetName;
            _projectLocationService = projectLocationService;
        }

        #endregion Constructors

        #region Methods

        public bool Initialize()
        {
            // The target name is URI-escaped before it becomes a folder name, so a target called
            // "Line A" is looked up in Project\Line%20A\.
            using (FileStream alarmService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\AlarmService.XML")))
            {
                var alarmServiceXmlDocument = new XPathDocument(alarmService);
                ServiceXmlNavigator = alarmServiceXmlDocument.CreateNavigator();
            }

            // The counter starts at 0 on a new instance, so after this line and the next it holds
            // records plus groups: 12 records and 3 groups give 15.
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/Alarms/AlarmRecord").Count;
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/Alarms/AlarmGroup").Count;

            return true;
        }

        #endregion Methods
    }
}
