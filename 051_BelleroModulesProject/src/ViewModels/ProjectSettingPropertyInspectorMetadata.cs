/*
 * Builds the property inspector metadata for the project password settings and supplies the custom
 * view model and data template used to edit the password enable switch. GetCategorization returns
 * three entries keyed by property name. The "Enable" entry points back to GetCustomViewModel and
 * to a shared TemplateProvider, so the inspector calls back into this class when it renders that
 * row. The template is loaded once from the assembly's Generic.xaml and cached in a static field,
 * and the provider is cached the same way.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Bellero.DomainLayer.Interface.Models.Project;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Modules.Project.ViewModels.Project;
    using Bellero.Modules.Project.ViewModels.ProjectPassword;
    using Bellero.SharedInterfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
    using Microsoft.Practices.Unity;

    public static class ProjectSettingPropertyInspectorMetadata
    {
        #region Nested classes

        /// <summary>
        /// Hands the inspector the same DataTemplate whatever property is passed in.
        /// </summary>
        internal class TemplateProvider : ICustomDataTemplateProvider
        {
            #region Statics

            private static DataTemplate _template;

            #endregion

            #region Overridden members

            public object GetCustomDataTemplate(IConditionParticipant customProperty)
            {
                // Loads the template on the first call and reuses it afterwards; the cache is
                // static, so every provider instance shares it.
                return _template ?? (_template = CreateTemplate());
            }

            #endregion

            #region Private methods

            private static DataTemplate CreateTemplate()
            {
                // Builds a "/AssemblyFullName;component/..." relative URI from this assembly's
                // name, so Generic.xaml is read from this module's own assembly whoever calls. Any
                // result other than a ResourceDictionary ends in the exception below.
                if (Application.LoadComponent(new System.Uri("/" + typeof(ProjectSettingPropertyInspectorMetadata).Assembly.FullName + ";component/Themes/Generic.xaml", UriKind.Relative)) is ResourceDictionary dictionary)
                {
                    // The key must match an x:Key in Generic.xaml; the as cast gives null if that
                    // entry is not a DataTemplate.
                    return dictionary["EnablePasswordViewTemplate"] as DataTemplate;
                }

                throw new InvalidOperationException();
            }

            #endregion
        }

        #endregion

        #region Statics

        /// <summary>
        /// Created on the first GetCategorization call and reused by later calls.
        /// </summary>
        private static ProjectSettingPropertyInspectorMetadata.TemplateProvider _templateProvider;

        #endregion

        #region Members

        /// <summary>
        /// Each key equals its entry's PropertyUniqueIdentifier, and all three entries share
        /// category 1 and take part in no binding. "Enable" is the condition determiner and carries
        /// PasswordSettingsConditionExecutor. Its ConditionChangeParticipantPath names the two
        /// other entries, which are marked IsConditionImpacted.
        /// </summary>
        public static Dictionary<string, PropertyInspectorMetadata> GetCategorization(IProjectSettings settings, ISelectedObjectViewModel focusManager)
        {
            return new Dictionary<string, PropertyInspectorMetadata>()
            {
                {"Enable", new PropertyInspectorMetadata()
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_PROJECT_PASSWORD",
                    PropertyDescriptionKey = "PI_DES_PROJECT_PASSWORD_ENABLE",
                    LocalizationType = LocalizationType.ResourceFile,
                    LocalizationResourcePath = Infrastructure.Constants.Localization.ProjectLocalizationAssembly,
                    IsConditionalDeterminer = true,
                    CustomPropertyViewModelProviderFunction = GetCustomViewModel,
                    CustomDataTemplateProvider = _templateProvider ?? (_templateProvider = new TemplateProvider()),
                    ConditionExecutor = new PasswordSettingsConditionExecutor(),
                    ConditionChangeParticipantPath = "CanShowOnDownload,CanShowOnSave",
PropertyUniqueIdentifier = "Enable"
                }},

                {"CanShowOnSave", new PropertyInspectorMetadata()
                {
                    PresentationType = null,
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyDescriptionKey = "PI_DES_PROJECT_PASSWORD_SAVE",
                    LocalizationResourcePath = Infrastructure.Constants.Localization.ProjectLocalizationAssembly,
                    PropertyResourceKey = "PI_PASSWORD_SAVE",
                    IsConditionImpacted = true,
PropertyUniqueIdentifier = "CanShowOnSave"
                }},

                {"CanShowOnDownload", new PropertyInspectorMetadata()
                {
                    PresentationType = null,
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    LocalizationType = LocalizationType.ResourceFile,
                    LocalizationResourcePath = Infrastructure.Constants.Localization.ProjectLocalizationAssembly,
                    IsConditionImpacted = true,
                    PropertyResourceKey = "PI_PASSWORD_DOWNLOAD",
                    PropertyDescriptionKey = "PI_DES_PROJECT_PASSWORD_DOWNLOAD",
PropertyUniqueIdentifier = "CanShowOnDownload"
                }}
            };
        }

        /// <summary>
        /// Takes the IoC container stored as an application resource under "IocContainer" and finds
        /// the project's "Enable" setting by name, which is null when no such property exists. It
        /// then builds an EnablePasswordViewModel from them. Each ParameterOverride name must match
        /// a constructor parameter name exactly, because Unity matches overrides by name.
        /// </summary>
        public static IConditionParticipant GetCustomViewModel(ISelectedObjectViewModel selectedObjectViewModel)
        {
            var container = (IUnityContainer)ResourceHelper.GetResource("IocContainer");

            var projectService = container.Resolve<IProjectService>();

            var passwordSetting = projectService.ProjectSettings.Properties.FirstOrDefault(p => p.Name == "Enable");

            return container.Resolve<EnablePasswordViewModel>(new ParameterOverride("property", passwordSetting), new ParameterOverride("graphicObj", projectService.ProjectSettings), new ParameterOverride("focusManager", selectedObjectViewModel),
                 new ParameterOverride("viewViewModelFactory", new ViewViewModelFactory(projectService, container.Resolve<ILocalizationFactory>())));
        }

        #endregion
    }
}
