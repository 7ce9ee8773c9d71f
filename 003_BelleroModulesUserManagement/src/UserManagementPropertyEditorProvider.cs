/*
 * Supplies custom property-inspector editors for three user properties: LastUpdate is shown
 * read-only, GroupId gets a group editor, and Password gets a password editor. The password
 * editor's template depends on whether the current editor shows passwords.
 * CreateCustomContextOverride gives Password its own context type, which
 * GetPropertyEditorInfoOverride then wraps in a PasswordPropertyEditorItem. Both methods return
 * null for properties they do not handle.
 */
using System;
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using System.Windows;
using Bellero.Modules.UserManagement.ViewModels;


namespace Bellero.Modules.UserManagement
{

  internal class UserManagementPropertyEditorProvider : PropertyEditorProvider
  {
    /// <summary>
    /// Template keys passed to CreateEditorInfo.
    /// </summary>
    private const string UserGroupPropertyEditor = "UserGroupPropertyEditor";
    private const string ShowPasswordTemplate = "ShowPasswordTemplate";
    private const string HidePasswordTemplate = "HidePasswordTemplate";

    /// <summary>
    /// Relative component URI built from the assembly's full name, pointing at the custom templates
    /// XAML.
    /// </summary>
    private static readonly Uri TemplateUriShared = new Uri($"/{typeof(UserManagementPropertyEditorProvider).Assembly.FullName};component/Views/PropertyInspector/Resources/CustomTemplatesResources.xaml", UriKind.Relative);

    protected override Uri TemplateUri => TemplateUriShared;

    /// <summary>
    /// Evaluated on every access: the show template is used only when the current editor is an
    /// IUserContainerViewModel with ShowPassword true, and the hide template is used otherwise,
    /// including when no such editor is active.
    /// </summary>
    private static string PasswordTemplate =>
        ((AppContextProvider.CurrentEditor as IUserContainerViewModel)?.ShowPassword == true) ? ShowPasswordTemplate : HidePasswordTemplate;


    protected override PropertyEditorItemContext CreateCustomContextOverride(
        IProperty property,
        string fullName,
        PropertyDefinition propertyDefinition,
        PropertyEditorContext context)
    {
      // Only a full name equal to exactly "Password" gets the custom context.
      if (fullName != nameof(User.Password))
        return null;

      return new PasswordPropertyEditorItemContext(
        property.Name,
        fullName,
        property.Type,
        context.PropertyObjects,
        propertyDefinition);
    }

    protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
    {
      if (editorItemContext == null)
      {
        throw new ArgumentNullException(nameof(editorItemContext));
      }

      switch (editorItemContext.FullName)
      {
        case nameof(User.LastUpdate):
          // The null is cast to DataTemplate so that the overload taking a template object is
          // chosen.
          return CreateEditorInfo(new DisabledSingleValuePropertyEditorItem(editorItemContext), (DataTemplate)null);
        case nameof(User.GroupId):
          return CreateGroupEditor(editorItemContext);
        case nameof(User.Password):
          return CreateEditorInfo(new PasswordPropertyEditorItem(editorItemContext), PasswordTemplate);
      }

      // Any other property gets null here.
      return null;
    }

    private PropertyEditorInfo CreateGroupEditor(PropertyEditorItemContext editorItemContext)
    {
      var editorData = new ViewModels.UserGroupPropertyEditorItem(editorItemContext);
      return CreateEditorInfo(editorData, UserGroupPropertyEditor);
    }
  }
}
