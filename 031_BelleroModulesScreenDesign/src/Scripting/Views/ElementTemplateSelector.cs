/*
 * Picks the data template for a script block, given either a block view model or a bare
 * definition. Up to three resource keys are tried in order: the definition's presentation type,
 * then "Type.NameTemplate", then "TypeTemplate". Every lookup goes through one static cache shared
 * by all instances and containers. Misses are stored too, as null, so each key is searched in
 * resources only once.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.Views
{
    public sealed class ElementTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Static and keyed only by resource key, so the first result found for a key is reused for
        /// every container; a null entry marks a key with no template.
        /// </summary>
        private static readonly Dictionary<string, DataTemplate> TemplateCache = new Dictionary<string, DataTemplate>();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            switch (item)
            {
                case BlockItemViewModel blockItemViewModel:
                    // A view model is unwrapped to its definition and resolved the same way.
                    return SelectTemplate(blockItemViewModel.Definition, container);
                case ScriptBlockDefinition definition:
                    return SelectTemplate(definition, container);
                default:
                    return null;
            }
        }

        private static DataTemplate SelectTemplate(ScriptBlockDefinition definition, DependencyObject container)
        {
            // Example: Type "Logic" and Name "If" give keys presentation type, "Logic.IfTemplate",
            // then "LogicTemplate".
            var template = FindTemplate(container, definition.PresentationType, definition.Type + "." + definition.Name + "Template", definition.Type + "Template");
            
            return template;
        }

        private static DataTemplate FindTemplate(DependencyObject container, params string[] keys)
        {
            for (var i = 0; i < keys.Length; i++)
            {
                // Empty keys, such as a missing presentation type, are skipped rather than looked
                // up.
                if (string.IsNullOrEmpty(keys[i]))
                {
                    continue;
                }

                var template = GetFromCacheOrAdd(container, keys[i]);

                if (template != null)
                {
                    // When a later key resolves, the template is also stored under every earlier
                    // non-empty key except the first (the presentation type, which definitions of
                    // other types may share), so later lookups stop at the second key.
                    for (var j = 1; j < i; j++)
                    {
                        if (!string.IsNullOrEmpty(keys[j]))
                        {
                            TemplateCache[keys[j]] = template;
                        }
                    }

                    return template;
                }
            }

            return null;
        }

        private static DataTemplate GetFromCacheOrAdd(DependencyObject container, string key)
        {
            if (TemplateCache.TryGetValue(key, out var template))
            {
                return template;
            }

            // Resources are searched only on a cache miss.
            template = FindTemplateCore(container, key);

            // Stored even when null, so a missing resource is not searched again.
            TemplateCache[key] = template;

            return template;
        }

        private static DataTemplate FindTemplateCore(DependencyObject container, string key)
        {
            // Gives null when the container is not a FrameworkElement or the resource is not a
            // DataTemplate.
            return (container as FrameworkElement)?.TryFindResource(key) as DataTemplate;
        }
    }
}
