/*
 * Writes a Lua definitions file into a temporary folder for each test, points ScriptAccessService
 * at it, then reads a global and calls a validation function through the shared Instance.
 */
namespace Bellero.Tests.Script
{
    using System;
    using System.IO;
    using Bellero.ScriptServices.Services;
    using Xunit;

    public class ScriptAccessServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ScriptAccessServiceTests" + Guid.NewGuid().ToString("N"));

        public ScriptAccessServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DefinitionsAreRequiredIntoTheGlobalAndValidateControlPropertiesAsks()
        {
            File.WriteAllText(Path.Combine(folder, "Definitions.lua"), @"
DefinitionVersion = 3
function IsEditable(type, property) return type == 'Button' and property ~= 'Name' end");

            // The path is passed without ".lua", yet the file written above is the one loaded.
            ScriptAccessService.SetDefinition(Path.Combine(folder, "Definitions"));
            // SetDefinition is static and is called before Instance is used, so the service
            // already holds the definitions.
            var service = ScriptAccessService.Instance;

            Assert.Equal(3, service.GetGlobal("DefinitionVersion").ToValue<int>());
            // IsEditable is true only for the type 'Button' with any property other than 'Name'.
            // So Button/Width gives true, Button/Name gives false, and an empty type gives false.
            Assert.True(service.OnValidateControlProperty("IsEditable", "Button", "Width"));
            Assert.False(service.OnValidateControlProperty("IsEditable", "Button", "Name"));
            Assert.False(service.OnValidateControlProperty("IsEditable", "", "Width"));
        }
    }
}
