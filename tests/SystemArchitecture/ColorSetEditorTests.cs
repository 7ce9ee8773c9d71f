namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Bellero.Core.PropertyInspector;
    using Bellero.Main.Common;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.ScriptServices;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>
    /// The target's colour set setting shows the selected colour set of the CommonScripts/Colors script by its number
    /// and name, through the colour set service that the designer's start registers.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ColorSetEditorTests
    {
        /// <summary>The colour sets' script of both colour set tests (the script provider keeps a script once read).</summary>
        private const string ColorsScript = "return { [3] = { Name = 'Default', ColorList = { ['1'] = 255 } }, [5] = { Name = 'Dark' } }";

        [Fact]
        public void TheColorSetSettingShowsTheSetOfTheColorsScript()
        {
            var folder = Path.Combine(FilePaths.CommonScriptsPath, "Colors");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Colors.lua"), ColorsScript);
                var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
                var domainServices = provider.Resolve<IDomainServiceProvider>();
                domainServices.AddSingleton<IScriptProvider>(ScriptProvider.Instance);
                domainServices.AddSingleton<IColorSetService, ColorSetService>();

                var editor = new ColorSetPropertyEditorItem(new PropertyEditorItemContext("ColorSet", "ColorSet", "String", new List<PropertyObject>()));

                Assert.Equal("3 Default", editor.Value);
            }
            finally
            {
                Directory.Delete(FilePaths.CommonScriptsPath, true);
            }
        }
    }
}
