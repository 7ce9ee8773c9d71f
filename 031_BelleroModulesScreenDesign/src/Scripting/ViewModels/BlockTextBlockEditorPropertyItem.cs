/*
 * Adds no members or behavior to BlockPropertyItem and passes its three constructor arguments
 * straight to the base.
 */
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockTextBlockEditorPropertyItem : BlockPropertyItem
    {
        public BlockTextBlockEditorPropertyItem(PropertyDefinition propertyDefinition, IProperty property, ScriptPropertyMetadata metadata) : base(propertyDefinition, property, metadata)
        {
        }
    }
}
