/*
 * Editor context for a state condition that reads four nullable integers, the left and right
 * operators and values, from Condition sub-properties of each edited object. The primary object
 * sets them. Each further object whose value differs resets that field to null, so a field keeps a
 * number only while all objects agree. The check then continues in the base class.
 */
using System.Collections.Generic;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class StateConditionPropertyEditorItemContext : PropertyEditorItemContext
    {
        private const string Condition = "Condition";
        private const string LeftOperatorString = "LeftOperator";
        private const string LeftValueString = "LeftValue";
        private const string RightOperatorString = "RightOperator";
        private const string RightValueString = "RightValue";

        public StateConditionPropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects,
            PropertyDefinition primaryPropertyDefinition) : base(name, fullName, type, propertyObjects,
            primaryPropertyDefinition)
        {
        }

        /// <summary>
        /// Each path is rebuilt from FullName on every read as FullName, then Condition, then the
        /// part name.
        /// </summary>
        public string LeftOperatorPropertyFullName => FullName.AppendPropertyName(Condition).AppendPropertyName(LeftOperatorString);
        public string LeftValuePropertyFullName => FullName.AppendPropertyName(Condition).AppendPropertyName(LeftValueString);

        public string RightOperatorPropertyFullName => FullName.AppendPropertyName(Condition).AppendPropertyName(RightOperatorString);
        public string RightValuePropertyFullName => FullName.AppendPropertyName(Condition).AppendPropertyName(RightValueString);

        public int? LeftValue { get; set; }
        public int? RightValue { get; set; }

        public int? LeftOperator { get; set; }
        public int? RightOperator { get; set; }

        protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject)
        {
            int? leftValue = propertyObject.GetValueOrDefault<int?>(LeftValuePropertyFullName);
            int? rightValue = propertyObject.GetValueOrDefault<int?>(RightValuePropertyFullName);
            int? leftOperator = propertyObject.GetValueOrDefault<int?>(LeftOperatorPropertyFullName);
            int? rightOperator = propertyObject.GetValueOrDefault<int?>(RightOperatorPropertyFullName);
            // A non-primary object processed before the primary one has its values overwritten
            // here.
            if (primaryObject)
            {
                LeftValue = leftValue;
                RightValue = rightValue;
                LeftOperator = leftOperator;
                RightOperator = rightOperator;
            }
            else
            {
                // Example: left values 5, 5, 7 give 5 after the second object and null after the
                // third. Because null compared with 5 counts as different, a null field stays null
                // for every later object.
                if (leftValue != LeftValue)
                {
                    LeftValue = null;
                }
                
                if (rightValue != RightValue)
                {
                    RightValue = null;
                }
                
                if (leftOperator != LeftOperator)
                {
                    LeftOperator = null;
                }
                
                if (rightOperator != RightOperator)
                {
                    RightOperator = null;
                }
            }

            return base.CheckAndPrepareForObjectOverride(propertyObject, editorContext, primaryObject);
        }
    }
}
