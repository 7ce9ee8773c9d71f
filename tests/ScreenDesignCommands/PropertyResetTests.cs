using System.Linq;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using Xunit;

namespace Bellero.Tests.ScreenDesignCommands
{
    public class PropertyResetTests
    {
        // As the reset commands do: every changed member of a struct property is patched with UnsetValue,
        // which writes back the value a new object of the kind holds.
        [Fact]
        public void UnsetValuePatchOfChangedMembersRestoresTheNewObjectsValues()
        {
            var settings = new ProjectSettings();
            settings.Scripts.FontSize = 14;
            settings.Scripts.ColorTheme = "Dark";
            var structProperty = (IStructProperty)settings.GetProperty(nameof(ProjectSettings.Scripts));

            var patch = new Patch<PropertyObject>(settings.UniqueId);
            var changed = structProperty.EnumerateAllProperties().OfType<ISingleValueProperty>().Where(p => !p.IsDefault()).ToList();
            changed.ForEach(p => patch.Replace(p.FullName, UnsetValue.Value));
            patch.ApplyTo(settings);

            Assert.Equal(new[] { "Scripts.FontSize", "Scripts.ColorTheme" }, changed.Select(p => p.FullName));
            Assert.Equal(0, settings.Scripts.FontSize);
            Assert.Null(settings.Scripts.ColorTheme);
        }
    }
}
