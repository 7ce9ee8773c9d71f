/*
 * Loads the security service XML of the current target from the project cache and counts its user
 * groups and users as items to migrate. The constructor stores the location service and the target
 * name; Initialize opens the file, builds the navigator, then counts through it.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using ISecurityServiceReader = Interfaces.V24.ISecurityServiceReader;

    internal class SecurityServiceReader : ISecurityServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Constructors

        public SecurityServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
        {
            _projectLocationService = projectLocationService;
            _targetName = projectServiceReader.TargetName;
        }

        #endregion Constructors

        #region Properties

        public XPathNavigator ServiceXmlNavigator
        {
            get;
            private set;
        }

        public int TotalItemsToMigrate
        {
            get; private set;
        }
        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // The target name is URI-escaped before it joins the path.
            using (FileStream vriableTypeService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\SecurityService.XML")))
            {
                var securityDefinitionsDocument = new XPathDocument(vriableTypeService);
                ServiceXmlNavigator = securityDefinitionsDocument.CreateNavigator();
            }

            // Starting from 0, the two additions give groups plus users: 3 UserGroup and 10 User
            // elements yield 13.
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/SecurityService/UserGroups/UserGroup").Count;
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/SecurityService/Users/User").Count;


            return true;
        }

        #endregion Methods
    }
}
