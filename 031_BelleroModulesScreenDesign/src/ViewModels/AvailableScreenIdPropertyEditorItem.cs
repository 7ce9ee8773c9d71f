/*
 * Property editor item for a screen id that, at construction, reads optional Min and Max bounds
 * from the primary property definition's Range validator and collects the ids of existing
 * navigation objects, minus the item's current value. Which navigation root is queried depends
 * only on the first edited object: a Screen queries user screens, anything else queries common
 * screens. When the item copies properties from another item of the same type, it takes that
 * item's id set before the base copy runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.PropertyInspector;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class AvailableScreenIdPropertyEditorItem : SingleValuePropertyEditorItem
    {
        /// <summary>
        /// The bounds are read before the id set is built. Either bound stays null when no Range
        /// validator exists or when that bound is not a constant.
        /// </summary>
        public AvailableScreenIdPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
            (IComparable Min, IComparable Max) range = GetRange();
            Min = range.Min;
            Max = range.Max;
            ScreensIds = InitScreenIds();
        }

        public IComparable Min { get; }

        public IComparable Max { get; }

        /// <summary>
        /// Null unless the context implements INumericValuePropertyEditorItemContext. It is read
        /// from the context on each access and is separate from Min, which comes from the
        /// validation info.
        /// </summary>
        public object? MinValue
        {
            get
            {
                return (Context as INumericValuePropertyEditorItemContext)?.MinValue;
            }
        }

        /// <summary>
        /// Example: existing ids {5, 12, 20} and current value 12 give {5, 20}. If the value does
        /// not convert to a long, the set is returned as the service gave it.
        /// </summary>
        private HashSet<long> InitScreenIds()
        {
            NavigationRootFolderType navigationRootFolderType = Context.PropertyObjects[0].Type is ObjectType.Screen
                ? NavigationRootFolderType.UserScreens
                : NavigationRootFolderType.CommonScreens;
            HashSet<long> screenIds = ScreenDesignContext.Instance.ScreenDesignService.GetExistingNavigationObjectIds(navigationRootFolderType);
            long? currentId = PrimitiveValueConverter.TryConvertToNumber<long>(Value);
            if (currentId.HasValue)
            {
                screenIds.Remove(currentId.Value);
            }

            return screenIds;
        }

        public ISet<long> ScreensIds { get; private set; }

        protected override void CopyPropertiesFromOverride(PropertyEditorItem sourcePropertyItem, PropertyEditorItemContext oldContext)
        {
            if (sourcePropertyItem is AvailableScreenIdPropertyEditorItem newPropertyItem)
            {
                ScreensIds = newPropertyItem.ScreensIds;
            }

            base.CopyPropertiesFromOverride(sourcePropertyItem, oldContext);
        }

        /// <summary>
        /// Takes the first validation entry whose Type string parses to Validator.Range. Entries
        /// whose Type does not parse are skipped.
        /// </summary>
        private (IComparable Min, IComparable Max) GetRange()
        {
            var validationInfo = Context.GetPrimaryPropertyDefinition().ValidationInfo
                .FirstOrDefault(v => Enum.TryParse(v.Type, out Validator type) && type == Validator.Range);
            if (validationInfo == null)
            {
                return (null, null);
            }

            // A bound is used only when the parameter exists, is non-null and has type Constant.
            // Any other ValueInfoType gives null.
            var min = validationInfo.Parameters.TryGetValue("Min", out var minValue) && minValue != null &&
                      minValue.Type == ValueInfoType.Constant
                ? (IComparable)minValue.Value
                : null;
            var max = validationInfo.Parameters.TryGetValue("Max", out var maxValue) && maxValue != null &&
                      maxValue.Type == ValueInfoType.Constant
                ? (IComparable)maxValue.Value
                : null;
            // Both bounds are converted to the context's primitive type, so Min and Max have the
            // same type as the edited value.
            return (ToTargetType(min), ToTargetType(max));
        }

        private IComparable ToTargetType(object value)
        {
            return PrimitiveValueConverter.TryConvert(Context.PrimitiveType, value);
        }
    }
}
