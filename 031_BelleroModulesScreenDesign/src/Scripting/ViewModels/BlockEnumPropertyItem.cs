/*
 * Presents an enum-typed script property: the getter maps the stored raw value to its
 * EnumValueDefinition through EnumDefinition, and the setter unwraps a definition back to its raw
 * Value, passing any other object through unchanged. SupportedEnums starts as the definition's
 * value list and raises a change notice when replaced.
 */
using System;
using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockEnumPropertyItem : BlockPropertyItem
    {
        private IList<EnumValueDefinition> _supportedEnums;

        public override object Value
        {
            get
            {
                return PrimitiveValueConverter.GetEnumValueDefinition(EnumDefinition, base.Value);
            }
            set
            {
                var item = value as EnumValueDefinition;
                base.Value = item?.Value ?? value;
            }
        }

        public IList<EnumValueDefinition> SupportedEnums
        {
            get => _supportedEnums;
            set => SetProperty(ref _supportedEnums, value);
        }

        public EnumDefinition EnumDefinition { get; }

        public BlockEnumPropertyItem(PropertyDefinition propertyDefinition,
            IProperty property, EnumDefinition enumDefinition, ScriptPropertyMetadata metadata) : base(propertyDefinition, property, metadata)
        {
            // A null definition throws before the value list is read from it.
            EnumDefinition = enumDefinition ?? throw new ArgumentNullException(nameof(enumDefinition));
            _supportedEnums = enumDefinition.ValueDefinitions;
        }
    }
}
