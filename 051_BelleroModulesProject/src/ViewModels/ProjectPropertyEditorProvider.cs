/*
 * Provides custom property editors for project settings, chosen by the property's full path.
 * EnablePassword gets a ProjectPasswordPropertyItem with the EnableOrDisablePassword template,
 * Scripts.ScriptMode gets a ScriptModePropertyEditorItem, and any other path yields null. The
 * templates come from CustomTemplatesResources.xaml in this assembly.
 */
using System;
using Bellero.Core.PropertyInspector;
using Domain.Core.ProjectManagement;

namespace Bellero.Modules.Project.ViewModels
{
    public class ProjectPropertyEditorProvider : PropertyEditorProvider
    {
        #region Constants

        private const string EnablePasswordPropertyTemplate = "EnableOrDisablePassword";
        /// <summary>
        /// A relative resource URI built from this assembly's own name, so it resolves the same way
        /// if the assembly is renamed.
        /// </summary>
        private static readonly Uri TemplateUriShared = new Uri($"/{typeof(ProjectPropertyEditorProvider).Assembly.GetName().Name};component/Resources/CustomTemplatesResources.xaml", UriKind.Relative);

        #endregion

        #region Override Methods

        protected override Uri TemplateUri => TemplateUriShared;

        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            if (editorItemContext == null)
            {
                throw new ArgumentNullException(nameof(editorItemContext));
            }

            // The property is matched on its full dotted path, so nested properties such as
            // Scripts.ScriptMode need their parent prefix.
            switch (editorItemContext.FullName)
            {
                case "EnablePassword":
                    return CreatePasswordEditor(editorItemContext);
                case "Scripts.ScriptMode":
                    return CreateEditorInfo(new ScriptModePropertyEditorItem(editorItemContext));
            }

            return null;
        }

        #endregion

        #region Methods

        private PropertyEditorInfo CreatePasswordEditor(PropertyEditorItemContext editorItemContext)
        {
            return CreateEditorInfo(new ProjectPasswordPropertyItem(editorItemContext), EnablePasswordPropertyTemplate);
        }

        #endregion
    }
}
