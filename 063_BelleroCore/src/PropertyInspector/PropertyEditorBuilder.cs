/*
 * Builds property inspector editors for the selected objects. BuildAsync first fetches validation
 * findings. It then looks up each object's property definitions and keeps only properties that
 * every object defines, in the order of the first object's definitions. Each kept property gets an
 * item context whose commit callback applies one patch to all the objects. A custom provider's
 * editor takes precedence and the default editor is the fallback, and struct members are built
 * recursively under dotted full names. The single-object BuildEditor follows the dotted name
 * through definition children and sets no commit callback and no validation findings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.UndoRedo;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// Builds the editors of the property inspector from the property definitions of the selected objects: one editor per
    /// property all of them have (a struct's members under it), the editor the current editor's provider names or the
    /// default one; an edit is applied to all the objects through the application context as one undoable step.
    /// </summary>
    public class PropertyEditorBuilder : IPropertyEditorBuilder
    {
        private readonly IDomainServiceProvider _domainServiceProvider;

        public PropertyEditorBuilder(IUIServiceProvider uiServiceProvider)
        {
            // The provider is resolved once here, and BuildAsync reads it through ?. so that a
            // missing provider or service yields an empty result instead of throwing.
            _domainServiceProvider = (uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider))).Resolve<IDomainServiceProvider>();
        }

        public async Task<PropertyEditorBuildResult> BuildAsync(PropertyEditorContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var objects = context.PropertyObjects;
            var definitionStore = _domainServiceProvider?.GetService<IPropertyDefinitionStore>();
            var validationService = _domainServiceProvider?.GetService<IValidationDataProviderService>();
            // Findings are fetched before the definition store is checked, so they come back even
            // when no editors are built. They are null when there are no objects or no validation
            // service.
            var validationModels = validationService == null || objects.Count == 0
                ? null
                : await validationService.GetValidationDataByObjectIdsAsync(objects.Select(o => o.UniqueId).ToList(), context.StoreInfo).ConfigureAwait(true);

            var editors = new List<PropertyEditorItem>();
            if (definitionStore == null || objects.Count == 0)
            {
                return new PropertyEditorBuildResult(editors, validationModels);
            }

            var definitions = objects.Select(o => definitionStore.GetPropertyDefinitions(o.Type, o.SubType, context.StoreInfo)).ToList();
            // If any object has no definitions, no property can be common to all of them, so the
            // result has no editors.
            if (definitions.Any(d => d == null))
            {
                return new PropertyEditorBuildResult(editors, validationModels);
            }

            // Only properties present in every object are kept. For example, with A defining {X,
            // Y} and B defining {Y, Z}, the loop over A's definitions finds Y in both and drops X,
            // and Z is never visited.
            foreach (var definition in definitions[0].Values)
            {
                var objectDefinitions = definitions.Select(d => d.TryGetValue(definition.PropertyName, out var other) ? other : null).ToList();
                if (objectDefinitions.All(d => d != null))
                {
                    editors.Add(BuildEditor(context, definition.PropertyName, objectDefinitions, validationModels));
                }
            }

            return new PropertyEditorBuildResult(editors, validationModels);
        }

        private static PropertyEditorItem BuildEditor(PropertyEditorContext context, string fullName, IList<PropertyDefinition> definitions, ObjectValidationModelCollection validationModels)
        {
            var primary = definitions[0];
            var objects = context.PropertyObjects;
            PropertyEditorItem editor = null;
            // The type name comes from the first object's current value and is null when that
            // value is null. validationModels may also be null here.
            var itemContext = new PropertyEditorItemContext(primary.PropertyName, fullName, objects[0].GetValue(fullName)?.GetType().Name, objects)
            {
                PropertyDefinitions = definitions,
                Errors = validationModels,
                LocalizationProvider = context.LocalizationProvider
            };

            // An edit the current editor does not apply leaves the objects as they were, and the editor shows their value again.
            itemContext.CommitValueAsync = async value =>
            {
                // editor is captured by the closure and assigned only after the callback is
                // created. A refused patch therefore refreshes whichever editor was finally built,
                // custom or default.
                if (!await AppContextProvider.CurrentContext.ApplyPatchAsync(ApplyPatchParams.Create(objects, fullName, value)).ConfigureAwait(true))
                {
                    editor?.RefreshValue();
                }
            };

            // A provider that returns no info, or info without an Item, falls back to the default
            // editor.
            editor = context.CustomEditorProvider?.GetPropertyEditorInfo(itemContext)?.Item ?? BuildDefaultEditor(context, itemContext, definitions, validationModels);
            return editor;
        }

        private static PropertyEditorItem BuildDefaultEditor(PropertyEditorContext context, PropertyEditorItemContext itemContext, IList<PropertyDefinition> definitions, ObjectValidationModelCollection validationModels)
        {
            var primary = definitions[0];
            var fullName = itemContext.FullName;

            // Members follow the same rule as top-level properties: a child is matched by
            // PropertyName in each object's definition, and it is left out if any object lacks it.
            if (primary.Children.Count > 0)
            {
                var structEditor = new StructPropertyEditorItem(itemContext);
                foreach (var child in primary.Children)
                {
                    var childDefinitions = definitions.Select(d => d.Children.FirstOrDefault(c => c.PropertyName == child.PropertyName)).ToList();
                    if (childDefinitions.All(d => d != null))
                    {
                        structEditor.Children.Add(BuildEditor(context, fullName.AppendPropertyName(child.PropertyName), childDefinitions, validationModels));
                    }
                }

                return structEditor;
            }

            // The enum test uses the value read by the item context, so a null value gets a plain
            // single-value editor. The enum values are offered unsorted.
            return itemContext.Value is Enum ? new EnumPropertyEditorItem(itemContext, false) : new SingleValuePropertyEditorItem(itemContext);
        }

        public PropertyEditorItem BuildEditor(PropertyObject propertyObject, IProperty property, PropertyItemBuildOptions options)
        {
            // For "Font.Size", "Font" is looked up in options.PropertyDefinitions and then "Size"
            // among its children. Any missing step makes the definition null, and the method
            // returns null.
            var names = property.FullName.Split('.');
            PropertyDefinition definition = null;
            if (options.PropertyDefinitions != null && options.PropertyDefinitions.TryGetValue(names[0], out definition))
            {
                definition = names.Skip(1).Aggregate(definition, (d, name) => d?.Children.FirstOrDefault(c => c.PropertyName == name));
            }

            if (definition == null)
            {
                return null;
            }

            // This is a one-object context with no CommitValueAsync, so the editor's SetValueAsync
            // commits nothing through it and the owner reads the value instead.
            var context = new PropertyEditorContext(new List<PropertyObject> { propertyObject }, options.StoreInfo, options.ScreenId, options.LocalizationProvider)
            {
                CustomEditorProvider = options.CustomEditorProvider
            };
            var definitions = new List<PropertyDefinition> { definition };
            var itemContext = new PropertyEditorItemContext(definition.PropertyName, property.FullName, propertyObject.GetValue(property.FullName)?.GetType().Name, context.PropertyObjects)
            {
                PropertyDefinitions = definitions,
                LocalizationProvider = context.LocalizationProvider
            };

            return context.CustomEditorProvider?.GetPropertyEditorInfo(itemContext)?.Item ?? BuildDefaultEditor(context, itemContext, definitions, null);
        }
    }
}
