namespace Bellero.Tests.SystemArchitecture
{
    using System.Collections.Generic;
    using System.IO;
    using Bellero.Core.Events;
    using Bellero.Main.Common;
    using Bellero.ScriptServices;
    using Bellero.UI.Shared.Common;
    using Xunit;

    /// <summary>
    /// Choosing a colour set by name (the tool chest's colour set box) selects that set of the CommonScripts/Colors
    /// script and tells the subscribers (screens, property inspector, tool chest) its name.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ColorSetSelectionTests
    {
        [Fact]
        public void SelectingAColorSetByNameSelectsItAndPublishesItsName()
        {
            var folder = Path.Combine(FilePaths.CommonScriptsPath, "Colors");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Colors.lua"), ColorSetEditorTests.ColorsScript);
                var eventManager = new EventManagerImpl(new Prism.Events.EventAggregator());
                var published = new List<string>();
                eventManager.Subscribe<ColorSetChangedEventArgs>(e => published.Add(e.ColorSetName));
                var service = new ColorSetService(ScriptProvider.Instance, eventManager);

                service.SelectedColorSetName = service.GetColorSetByName("Dark").Name;

                Assert.Equal(5, service.SelectedColorSetNumber);
                Assert.Equal("Dark", service.SelectedColorSetName);
                Assert.Equal(new[] { "Dark" }, published);
            }
            finally
            {
                Directory.Delete(FilePaths.CommonScriptsPath, true);
            }
        }
    }
}
