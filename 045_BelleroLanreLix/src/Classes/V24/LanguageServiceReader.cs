/*
 * Loads the language service XML of the current target from the project cache into an XPath
 * navigator, and the whole service counts as one item to migrate. Only Initialize sets the
 * navigator, and it either returns true or throws while opening or parsing the file.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using ILanguageServiceReader = Interfaces.V24.ILanguageServiceReader;

    internal class LanguageServiceReader : ILanguageServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        /// <summary>
        /// Fixed at 1 by its initializer; nothing in this class changes it.
        /// </summary>
        public int TotalItemsToMigrate { get; private set; } = 1;

        #region Constructors

        public LanguageServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
        {
            _targetName = projectServiceReader.TargetName;
            _projectLocationService = projectLocationService;
        }

        #endregion Constructors

        #region Properties

        public XPathNavigator ServiceXmlNavigator
        {
            get;
            private set;
        }
        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // The path is the cache root, Project, the URI-escaped target name, then
            // LanguageService.XML.
            using (FileStream recipeService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\LanguageService.XML")))
            {
                var languageService = new XPathDocument(recipeService);
                ServiceXmlNavigator = languageService.CreateNavigator();
                return true;
            }
        }

        #endregion Methods
    }
}
