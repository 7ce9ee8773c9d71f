namespace Bellero.Tests.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Services.ScreenDesign.Theme;
    using Bellero.LanreLix.Classes.V30;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.Tests.ScreenDesignToa;
    using Xunit;

    /// <summary>
    /// The data that the build copies beside the utility, read where the utility reads it (its program folder)
    /// by the migration's property mapper and the theme manager's folder listing.
    /// </summary>
    public class UtilityDataTests
    {
        private static readonly string UtilityFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "009_BRASANOUtility", "bin", "Debug"));

        [Fact]
        public void ThePropertyMapperReadsTheShippedMappingAndTheThemeFoldersGiveOneThemeWithItsTypes()
        {
            var env = new ApplicationEnvService(UtilityFolder, new BrandProvider(new NameValueCollection()));
            var projectService = GlobalActionParserTests.Answers.Create<IProjectService>(new Dictionary<string, object> { ["ApplicationEnvService"] = env });
            var domainLayer = GlobalActionParserTests.Answers.Create<IDomainLayer>(new Dictionary<string, object> { ["ProjectService"] = projectService });

            // The groups are read (a missing file throws here); the mapping renames nothing.
            var mapper = new PropertyMapperService(domainLayer);
            Assert.Null(mapper.GetMappedPropertyByParentType("Rectangle", "Width"));

            var themes = new ThemeAccessService(GlobalActionParserTests.Answers.Create<IScriptAccessService>(new Dictionary<string, object>()), env);
            Assert.Equal(new[] { "Flat" }, themes.GetDirectories(env.ThemeRootPath));
            Assert.Contains("Rectangle", themes.GetDirectories(Path.Combine(env.GraphicObjectsRootPath, "Base")));
        }
    }
}
