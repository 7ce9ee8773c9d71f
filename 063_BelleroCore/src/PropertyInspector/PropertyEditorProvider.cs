using System;
using System.Collections.Concurrent;
using System.Windows;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>An editor to show, and the template (a key in the provider's resource dictionary) that shows it.</summary>
    public class PropertyEditorInfo
    {
        public PropertyEditorInfo(PropertyEditorItem item, string templateKey, Uri templateUri)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            TemplateKey = templateKey;
            TemplateUri = templateUri;
        }

        public PropertyEditorItem Item { get; }

        /// <summary>The template's key; null for the default template of the editor's kind.</summary>
        public string TemplateKey { get; }

        /// <summary>The resource dictionary that holds the template.</summary>
        public Uri TemplateUri { get; }

        /// <summary>The template itself (a <see cref="DataTemplate"/>), when the provider gives one instead of a key; null for the keyed or default one.</summary>
        public object Template { get; set; }

        /// <summary>The template (a <see cref="DataTemplate"/>) of the property's name; null for the plain name.</summary>
        public object PropertyNameTemplate { get; set; }

        /// <summary>The editor shows the whole structure itself: no rows of its members are made.</summary>
        public bool SkipBuildingChildren { get; set; }
    }

    /// <summary>
    /// Gives the property inspector the editors of a module's own properties: for a property it names its own editor,
    /// or none (the default editor).
    /// </summary>
    public abstract class PropertyEditorProvider : IPropertyEditorProvider
    {
        private static readonly ConcurrentDictionary<Type, PropertyEditorProvider> Defaults = new ConcurrentDictionary<Type, PropertyEditorProvider>();

        /// <summary>The one shared instance of a provider type.</summary>
        public static T Default<T>() where T : PropertyEditorProvider, new() => (T)Defaults.GetOrAdd(typeof(T), _ => new T());

        /// <summary>The resource dictionary of the provider's templates.</summary>
        protected virtual Uri TemplateUri => null;

        /// <summary>The editor of the property in <paramref name="editorItemContext"/>; null for the default one.</summary>
        public PropertyEditorInfo GetPropertyEditorInfo(PropertyEditorItemContext editorItemContext) =>
            GetPropertyEditorInfoOverride(editorItemContext ?? throw new ArgumentNullException(nameof(editorItemContext)));

        protected virtual PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext) => null;

        protected PropertyEditorInfo CreateEditorInfo(PropertyEditorItem item, string templateKey = null) =>
            new PropertyEditorInfo(item, templateKey, TemplateUri);

        /// <summary>The context of a property whose editor needs more than the common one; null for the common context.</summary>
        public PropertyEditorItemContext CreateCustomContext(IProperty property, string fullName, PropertyDefinition propertyDefinition, PropertyEditorContext context) =>
            CreateCustomContextOverride(property ?? throw new ArgumentNullException(nameof(property)), fullName, propertyDefinition, context);

        protected virtual PropertyEditorItemContext CreateCustomContextOverride(IProperty property, string fullName, PropertyDefinition propertyDefinition, PropertyEditorContext context) => null;

        /// <summary>The editor shown with <paramref name="template"/> (a <see cref="DataTemplate"/>; null for the default one).</summary>
        protected PropertyEditorInfo CreateEditorInfo(PropertyEditorItem item, object template) =>
            new PropertyEditorInfo(item, null, TemplateUri) { Template = template };

        /// <summary>The editor that the template <paramref name="templateKey"/> alone makes (with the common editor item).</summary>
        protected PropertyEditorInfo CreateEditorInfo(string templateKey) => CreateEditorInfo(null, templateKey);

        /// <summary>The editor that <paramref name="template"/> (a <see cref="DataTemplate"/>; null for the default one) alone shows.</summary>
        protected PropertyEditorInfo CreateEditorInfo(object template) => CreateEditorInfo(null, template);

        /// <summary>The template <paramref name="templateKey"/> of the provider's resource dictionary; null when it holds none of that key.</summary>
        protected DataTemplate GetTemplate(string templateKey) =>
            TemplateUri == null ? null : new ResourceDictionary { Source = TemplateUri }[templateKey] as DataTemplate;
    }
}
