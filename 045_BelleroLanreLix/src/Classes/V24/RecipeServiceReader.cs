/*
 * Loads the recipe service XML of the current target from the project cache and counts its
 * RecipeControls and RecipeFamilies elements as the items to migrate. The queries run only after
 * the file is parsed and closed, since XPathDocument holds the whole document in memory.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IRecipeServiceReader = Interfaces.V24.IRecipeServiceReader;

    internal class RecipeServiceReader : IRecipeServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Constructors

        public RecipeServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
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

        public int TotalItemsToMigrate
        {
            get;
            private set;
        }

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // Opens RecipeService.XML under Project and the URI-escaped target name; a missing
            // file throws.
            using (FileStream recipeService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\RecipeService.XML")))
            {
                var recipeDefinitionsDocument = new XPathDocument(recipeService);
                ServiceXmlNavigator = recipeDefinitionsDocument.CreateNavigator();
            }

            // Both lines count the container elements themselves, not their children: one
            // RecipeControls and one RecipeFamilies element give 2 whatever they contain.
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/RecipeService/RecipeControls").Count;
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/RecipeService/RecipeFamilies").Count;

            return true;
        }

        #endregion Methods
    }
}
