/*
 * Builds project settings with their default properties and applies saved values to them.
 * GetProjectSettings resolves the script access service and event publisher from the service
 * locator, then sets defaults. SetValue reads a nested dictionary stored under "ProjectSettings"
 * and copies only the four boolean flags that are present.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.Project;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.ProjectSetting
{
    public class ProjectSettingPropertyFactory
    {
        private readonly IPropertyFactory propertyFactory;

        public ProjectSettingPropertyFactory(IPropertyFactory propertyFactory)
        {
            this.propertyFactory = propertyFactory;
        }

        /// <summary>
        /// Each entry is a name, a property type name for the factory, and a default value.
        /// Encryption starts disabled, the hint starts empty, and both display flags start on.
        /// </summary>
        private IList<IProperty> GetDefaultProperties()
        {
            return new System.Collections.Generic.List<IProperty>()
            {
                propertyFactory.GetProperty("Enable", "BoolProperty", false),
                propertyFactory.GetProperty("Hint", "String", string.Empty),
                propertyFactory.GetProperty("ComplexPasswordEnable", "BoolProperty", false),
                propertyFactory.GetProperty("CanShowOnSave", "BoolProperty", true),
                propertyFactory.GetProperty("CanShowOnDownload", "BoolProperty", true)
            };
        }

        public IProjectSettings GetProjectSettings()
        {
            ProjectSettings projectSetting = new ProjectSettings(DomainServiceLocator.Default.Resolve<IScriptAccessService>(), DomainServiceLocator.Default.Resolve<IEventPublisher>());
            projectSetting.SetDefaults(GetDefaultProperties());
            return projectSetting;
        }

        /// <summary>
        /// Returns without changes when the "ProjectSettings" key is absent or its value is not a
        /// string-keyed dictionary. A flag is assigned only when its lookup succeeds, so a missing
        /// flag keeps its current value.
        /// </summary>
        public void SetValue(IDictionary<string, object> values, IProjectSettings settings)
        {
            if (!values.TryGetValue("ProjectSettings", out object projectSettingValue))
            {
                return;
            }
            if (!(projectSettingValue is IDictionary<string, object> projSettings))
            {
                return;
            }
            if (projSettings.TryGetValue("Enable", out bool enable))
            {
                settings.Enable = enable;
            }
            if (projSettings.TryGetValue("ComplexPasswordEnable", out bool complexpasswordenable))
            {
                settings.ComplexPasswordEnable = complexpasswordenable;
            }
            if (projSettings.TryGetValue("CanShowOnDownload", out bool canshowondownload))
            {
                settings.CanShowOnDownload = canshowondownload;
            }
            if (projSettings.TryGetValue("CanShowOnSave", out bool canshowonsave))
            {
                settings.CanShowOnSave = canshowonsave;
            }
        }
    }
}
