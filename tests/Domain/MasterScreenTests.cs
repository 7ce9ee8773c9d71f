/*
 * Builds a MasterScreen on a navigation script written in Lua and checks that changing the
 * navigation type passes the current screens on to the new layout.
 */
namespace Bellero.Tests.DomainLayer
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.ScriptServices.ScriptHost;
    using Bellero.SharedInterfaces.Interfaces;
    using Xunit;
    using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

    /// <summary>
    /// A folder's master screen lays out its navigation screens through its navigation type's script.
    /// </summary>
    public class MasterScreenTests
    {
        [Fact]
        public void ChangingTheNavigationTypeHandsTheScreensToTheNewLayout()
        {
            // The layout script keeps the navigation screens in a child that the change removes.
            var screens = Answers.Create<IPropertyObject>(new Dictionary<string, object>());
            var lua = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            // The table closes over held and handed: held starts as the screens object,
            // RemoveChildrenForNavigationTypeChange clears it, and SetScreens stores what it gets.
            // The assertion passes only if MasterScreen reads GetScreens before the removal and
            // hands that to SetScreens.
            var script = lua.Execute(@"local held, handed = screens, nil
return {
  RemoveChildrenForNavigationTypeChange = function(self) held = nil end,
  GetScreens = function(self) return held end,
  SetScreens = function(screens) handed = screens end,
  Handed = function() return handed end,
}", new KeyValuePair<string, object>("screens", screens));
            // The navigation types as a Lua table, so the 2 passed to ChangeNavigationType names
            // Drawer, while the master starts as Tab.
            var types = lua.Execute("return { Tab = 1, Drawer = 2 }");
            // Every Get returns this one script, so the old and new layouts share the same held
            // and handed values.
            var scripts = Answers.Create<IScriptAccessService>(new Dictionary<string, object> { ["Get"] = script, ["GetGlobal"] = types });
            var properties = Answers.Create<IPropertyFactory>(new Dictionary<string, object> { ["GetGlobalProperties"] = new List<IProperty>() });
            var target = Answers.Create<ITargetService>(new Dictionary<string, object> { ["ScreenService"] = null });
            var events = Answers.Create<IEventPublisher>(new Dictionary<string, object> { ["Publish"] = null });
            var master = new MasterScreen("Tab", target, properties, events, scripts, null);

            master.ChangeNavigationType(2, null);

            Assert.Same(screens, script.Invoke("Handed")?.ToValue());
        }
    }
}
