/*
 * Chooses property-inspector editors for system-architecture properties.
 * GetPropertyEditorInfoOverride first matches the context's PresentationType against fixed names,
 * then falls back to the property's full name; null from both means this provider supplies no
 * custom editor. String template keys are looked up in the resource dictionary at TemplateUri.
 */
using System;
using System.Windows;
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.Modules.SystemArchitecture.Views.PropertyInspector;
using Bellero.UI.Shared.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;

namespace Bellero.Modules.SystemArchitecture
{
    public class SystemArchitecturePropertyEditorProvider : PropertyEditorProvider
    {
        /// <summary>
        /// Resource keys in the dictionary at TemplateUriShared; EquipmentUserName doubles as a
        /// presentation-type string in the switch below.
        /// </summary>
        private const string TargetInfoTemplate = "TargetInfoTemplate";
        private const string TargetInfoDisplayNameTemplate = "TargetInfoDisplayNameTemplate";
        private const string LanguageIdTemplate = "LanguageIdTemplate";
        private const string EquipmentUserNameTemplate = "EquipmentUserName";
        private const string CertListItemTemplate = "CertListItemTemplate";

        protected override Uri TemplateUri { get { return TemplateUriShared; } }

        /// <summary>
        /// Relative component URI built from this assembly's full name, so the dictionary resolves
        /// inside this assembly.
        /// </summary>
        private static readonly Uri TemplateUriShared = 
            new Uri("/" + typeof(SystemArchitecturePropertyEditorProvider).Assembly.FullName + ";component/Views/PropertyInspector/Resources/CustomTemplatesResources.xaml",
                UriKind.Relative);

        /// <summary>
        /// Can be null, in which case the null-conditional below passes a null editor for ColorSet.
        /// </summary>
        private static DefaultTypeEditors DefaultTypeEditors => EditorTemplateSelector.Instance.DefaultTypeEditors;

        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            return GetPropertyEditorInfoByPresentationType(editorItemContext) ?? GetPropertyEditorInfoByName(editorItemContext);
        }

        private PropertyEditorInfo GetPropertyEditorInfoByPresentationType(PropertyEditorItemContext editorItemContext)
        {
            // Null or empty sends the lookup on to GetPropertyEditorInfoByName.
            if (string.IsNullOrEmpty(editorItemContext.PresentationType))
                return null;

            switch (editorItemContext.PresentationType)
            {
                case nameof(PresentationType.ColorSet):
                    return CreateEditorInfo(new ColorSetPropertyEditorItem(editorItemContext), DefaultTypeEditors?.ReadOnlyStringEditor);

                case nameof(PresentationType.LanguageIdEnum):
                    return CreateEditorInfo(new LanguageIdPropertyEditorItem(editorItemContext), LanguageIdTemplate);

                // Matches the literal key rather than an enum name, and creates only a template,
                // with no editor item.
                case EquipmentUserNameTemplate:
                    return CreateEditorInfo(EquipmentUserNameTemplate);

                case nameof(PresentationType.CertificationFileBrowser):
                    return CreateEditorInfo(new CertificatePropertyEditorItem(editorItemContext), CertListItemTemplate);

                case nameof(PresentationType.CertificationListPropertyItem):
                    // The cast picks the DataTemplate overload and passes no template.
                    return CreateEditorInfo(new CertificationListPropertyEditorItem(editorItemContext), (DataTemplate) null);

                case nameof(PresentationType.DeviceConfigSeries):
                    return CreateDeviceSeriesEditor(editorItemContext);

                case nameof(PresentationType.FramesEditor):
                    return CreateFramesEditor(editorItemContext);
            }

            return null;
        }

        private PropertyEditorInfo CreateDeviceSeriesEditor(PropertyEditorItemContext editorItemContext)
        {
            // Series definitions are fetched from the IDeviceInfo domain service on every call,
            // and the enum editor offers only those values.
            var seriesDefinitions = UIServiceProvider.Instance.GetDomainService<IDeviceInfo>().GetTcpConfigSeriesDefinition();

            var propertyEditorItem = new EnumPropertyEditorItem(editorItemContext, true);

            propertyEditorItem.SetSupportedEnums(seriesDefinitions);

            return CreateEditorInfo(propertyEditorItem);
        }

        private PropertyEditorInfo CreateFramesEditor(PropertyEditorItemContext editorItemContext)
        {
            return CreateEditorInfo(new FramesEnumPropertyEditorItem(editorItemContext), "FramesEditor");
        }

        private PropertyEditorInfo GetPropertyEditorInfoByName(PropertyEditorItemContext editorItemContext)
        {
            // Exact, case-sensitive matches on the full property name.
            switch (editorItemContext.FullName)
            {
                case "TargetInfo":
                    return CreateTargetEditor(editorItemContext);

                case "SecureConnect":
                    return CreateEditorInfo(new CustomizedDisplayNameStructPropertyEditorItem(editorItemContext));
            }

            return null;
        }

        private PropertyEditorInfo CreateTargetEditor(PropertyEditorItemContext editorItemContext)
        {
            var targetInfoEditorInfo = CreateEditorInfo(new TargetInfoPropertyEditorItem(editorItemContext), TargetInfoTemplate);

            // The property's name column uses its own display-name template instead of the
            // default.
            targetInfoEditorInfo.PropertyNameTemplate = GetTemplate(TargetInfoDisplayNameTemplate);

            // Child items are not built for this property; its template presents the whole value.
            targetInfoEditorInfo.SkipBuildingChildren = true;

            return targetInfoEditorInfo;
        }
    }
}
