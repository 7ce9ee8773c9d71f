/*
 * Grid row that wraps one VariableType in a hierarchical grid. The parent link and whether the row
 * can expand come straight from the model. Dimension and ElementTypeName are read through the base
 * value store, while NoOfElements is computed on request by intercepting GetValueOverride. Which
 * cells can be edited depends on whether the type is an array or a structure.
 */
using System;
using System.Linq;
using Bellero.Core.TabManagement;
using Bellero.Shared.Extensions;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public sealed class VariableTypeItem : HierarchicalGridViewItem<VariableType>
    {
        public VariableTypeItem(VariableType variableType) : base(variableType)
        {
        }

        public override Guid? ParentId => Model.ParentId;

        public override bool HasItems => Model.IsUdtStructure;

        public string Dimension => GetValueOrDefault<string>();

        public int? NoOfElements => GetValueOrDefault<int?>();

        public string ElementTypeName
        {
            get => GetValueOrDefault<string>();
            set => SetValue(value);
        }

        protected override object GetValueOverride(string propertyFullName)
        {
            // NoOfElements is computed here; every other property falls through to the base
            // lookup.
            if (propertyFullName == nameof(NoOfElements))
            {
                return GetNumberOfElements();
            }
            return base.GetValueOverride(propertyFullName);
        }

        private int? GetNumberOfElements()
        {
            var simplifiedDimension = Dimension.GetSimplifiedDimension();
            // This check runs before the array and structure checks, so even a structure returns
            // null when its simplified dimension is null.
            if (simplifiedDimension == null)
            {
                return null;
            }

            if (Model.IsUdtArray)
            {
                // The comma-separated extents are multiplied together; for example, "3,4" gives 3
                // * 4 = 12. Split always yields at least one part, so Aggregate never runs on an
                // empty sequence, and "5" simply gives 5.
                return simplifiedDimension
                    .Split(',').Select(i => i.TryParseToInt32OrDefault()).Aggregate((a,b) => a*b);
            }

            // Types that are neither arrays nor structures have no element count.
            if (!Model.IsUdtStructure)
            {
                return null;
            }

            return Model.NoOfElements;
        }

        protected override bool CanEditProperty(string propertyName)
        {
            // ElementTypeName can be edited only for non-structures, and Dimension only for
            // arrays. Every other property stays editable.
            return propertyName switch
            {
                nameof(ElementTypeName) => !Model.IsUdtStructure,
                nameof(Dimension) => Model.IsUdtArray,
                _ => true,
            };
        }
    }
}
