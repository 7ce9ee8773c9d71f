/*
 * Collects the momentary-delay flag across the selected objects while each one is prepared. The
 * primary object sets IsDelayEnabled from its ClickTrigger.MomentaryDelayCheckBox value, and a
 * missing value counts as false. Any later object that disagrees sets it to null. Example: primary
 * true and second false gives null, and it stays null because null never equals a bool.
 */
using System.Collections.Generic;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class MomentaryDelayPropertyEditorItemContext : PropertyEditorItemContext
    {
        public const string MomentaryDelayCheckBoxProperty = "ClickTrigger.MomentaryDelayCheckBox";

        public MomentaryDelayPropertyEditorItemContext(
            string name,
            string fullName,
            string type,
            IList<PropertyObject> propertyObjects,
            PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        /// <summary>
        /// Null means the selected objects disagree.
        /// </summary>
        public bool? IsDelayEnabled { get; set; }

        protected override bool CheckAndPrepareForObjectOverride(
            PropertyObject propertyObject,
            PropertyEditorContext editorContext,
            bool primaryObject)
        {
            var isDelayEnabled = propertyObject.GetValueOrDefault(MomentaryDelayCheckBoxProperty, default(bool));
            if (primaryObject)
            {
                IsDelayEnabled = isDelayEnabled;
            }
            else if (IsDelayEnabled != isDelayEnabled)
            {
                IsDelayEnabled = null;
            }

            return base.CheckAndPrepareForObjectOverride(
                propertyObject,
                editorContext,
                primaryObject);
        }
    }
}
