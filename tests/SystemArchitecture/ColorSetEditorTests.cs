namespace Bellero.Tests.SystemArchitecture
{
    using System.Collections.Generic;
    using System.Linq;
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
    /// The colour sets ship in the designer's CommonScripts/Colors script; the colour set service that the designer's start
    /// registers reads them and selects the set that the appSetting DefaultColor names, else the first, and the target's
    /// colour set setting shows the selected set by its number and name.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ColorSetEditorTests
    {
        [Fact]
        public void TheColorSetSettingShowsTheShippedSetThatTheDesignerSelects()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var domainServices = provider.Resolve<IDomainServiceProvider>();
            domainServices.AddSingleton<IScriptProvider>(ScriptProvider.Instance);
            domainServices.AddSingleton<IColorSetService, ColorSetService>();
            var colorSets = domainServices.GetService<IColorSetService>();

            var editor = new ColorSetPropertyEditorItem(new PropertyEditorItemContext("ColorSet", "ColorSet", "String", new List<PropertyObject>()));

            Assert.Equal(new[] { "Default" }, colorSets.ColorSets.Select(s => s.Name));
            Assert.Equal("Default", colorSets.SelectedColorSetName);
            Assert.Equal("1 Default", editor.Value);
        }
    }
}
