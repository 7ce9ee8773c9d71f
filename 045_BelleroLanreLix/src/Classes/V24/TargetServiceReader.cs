using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    /// <summary>
    /// Represents the target service reader.
    /// </summary>
    /// <seealso cref="IServiceReader" />
    internal class TargetServiceReader : ITargetServiceReader
    {
        #region Class Variables

        /// <summary>
        /// The project location service.
        /// </summary>
        private readonly Bellero.DomainLayer.Interface.Services.IProjectLocationService _projectLocationService;

        /// <summary>
        /// The service locator.
        /// </summary>
        private readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// The target name.
        /// </summary>
        private readonly string _targetName;

        /// <summary>
        /// The initial screen navigation Id.
        /// </summary>
        private int _initialScreenNavigationId = -1;

        #endregion Class Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetServiceReader"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        public TargetServiceReader(IServiceLocator serviceLocator, Bellero.DomainLayer.Interface.Services.IProjectLocationService projectLocationService)
        {
            _serviceLocator = serviceLocator;
            _projectLocationService = projectLocationService;
            // The target name is read once here, so the project reader must already be initialized
            // before this reader is built.
            _targetName = serviceLocator.Resolve<IProjectServiceReader>().TargetName;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the initial screen navigation Id.
        /// </summary>
        /// <value>Returns the initial screen navigation Id.</value>
        public int InitialScreenNavigationId
        {
            get
            {
                // A negative value means not yet read. If InitialScreenID is missing or
                // non-numeric TryParse stores zero, so the lookup is not repeated.
                if (_initialScreenNavigationId < 0)
                {
                    // The lookup goes through the locator rather than this instance, so it relies
                    // on the registered reader having been initialized.
                    int.TryParse(_serviceLocator.Resolve<ITargetServiceReader>().ServiceXmlNavigator.SelectSingleNode("/SoImagine/Targets/Target/Property[@ID='InitialScreenID']")?.Value
                        , out _initialScreenNavigationId);
                }
                return _initialScreenNavigationId;
            }
        }

        /// <summary>
        /// Gets the service XML navigator.
        /// </summary>
        /// <value>The service XML navigator.</value>
        public XPathNavigator ServiceXmlNavigator { get; private set; }

        /// <summary>
        /// Gets or sets the total items to migrate.
        /// </summary>
        /// <value>Returns the total items to migrate.</value>
        public int TotalItemsToMigrate { get; private set; } = 1;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the name of the model.
        /// </summary>
        /// <returns>Returns the name of the model.</returns>
        public string GetModelName()
        {
            // An empty string is returned both before Initialize and when RuntimeModel is missing.
            return ServiceXmlNavigator?.SelectSingleNode("/SoImagine/Targets/Target/Property[@ID='RuntimeModel']")?.Value ?? string.Empty;
        }

        /// <summary>
        /// Gets the recipe data direction.
        /// </summary>
        /// <returns>Returns the recipe data direction as a string.</returns>
        public string GetRecipeDataDirection()
        {
            return ServiceXmlNavigator.GetStringValueFromProperty("/SoImagine/Targets/Target/{RecipeDataDirection}");
        }

        /// <summary>
        /// Gets the name of the series.
        /// </summary>
        /// <returns>Returns the name of the series.</returns>
        public string GetSeriesName()
        {
            var seriesName = ServiceXmlNavigator?.SelectSingleNode("/SoImagine/Targets/Target/Property[@ID='RuntimeSeries']")?.Value;
            if (seriesName == null)
                return string.Empty;
            // The series HMIDT is reported as HMIGTU; every other value passes through unchanged.
            return seriesName == "HMIDT" ? "HMIGTU" : seriesName;
        }

        /// <summary>
        /// Gets the user language id.
        /// </summary>
        /// <returns>Returns the user language id.</returns>
        public int GetUserLanguageId()
        {
            return ServiceXmlNavigator.GetIntValueFromProperty("/SoImagine/Targets/Target/{UserLanguageID}");
        }

        /// <summary>
        /// Initilizes this instance.
        /// </summary>
        /// <returns>Returns if it initialized properly.</returns>
        public bool Initialize()
        {
            // Unlike Initialize in the other readers, a missing file throws here instead of
            // returning false.
            using (FileStream targetFileStream = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath,
                "project\\" + System.Uri.EscapeUriString(_targetName) + "\\Target.XML")))
            {
                var targetDoc = new XPathDocument(targetFileStream);
                ServiceXmlNavigator = targetDoc.CreateNavigator();
                return true;
            }
        }

        #endregion Methods
    }
}
