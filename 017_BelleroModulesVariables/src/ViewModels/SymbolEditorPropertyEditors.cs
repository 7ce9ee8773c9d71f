/*
 * Property-inspector editing of a variable's byte count. The context accepts a selection only when
 * every variable is primitive and the variables are either all WSTRING or all not WSTRING. The
 * editor item then reads that flag to choose its label key.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Bellero.Core.PropertyInspector;
    using Bellero.Shared.Extensions;

    using Domain.Core.PropertySystem;
    using Domain.Core.VariableManagement;

    public class NoOfBytesPropertyEditorItemContext : NumericValuePropertyEditorItemContext
    {
        public NoOfBytesPropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition? primaryPropertyDefinition) 
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        public bool IsAllWString { get; set; }

        protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject)
        {
            var variable = propertyObject.Cast<Variable>();

            if (!variable.IsPrimitiveType)
            {
                return false;
            }

            bool isWString = variable.DataType == "WSTRING";
            // The primary object sets the WSTRING flag, and every other object must match it. For
            // example, one WSTRING and one INT in the same selection are rejected, so the editor
            // is not offered for a mixed selection.
            if (primaryObject)
            {
                IsAllWString = isWString;
            }
            else if (IsAllWString != isWString)
            {
                return false;
            }

            return base.CheckAndPrepareForObjectOverride(propertyObject, editorContext, primaryObject);
        }
    }

    public class NoOfBytesPropertyEditorItem : NumericSingleValuePropertyEditorItem
    {
        public NoOfBytesPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext, false)
        {
        }

        /// <summary>
        /// When all selected variables are WSTRING, the label switches to the number-of-words key.
        /// Otherwise the base label is used.
        /// </summary>
        public override string LocalizationKey => Context.Cast<NoOfBytesPropertyEditorItemContext>().IsAllWString ? VariableLocalizationKeys.NoOfWords : base.LocalizationKey;
    }
}
