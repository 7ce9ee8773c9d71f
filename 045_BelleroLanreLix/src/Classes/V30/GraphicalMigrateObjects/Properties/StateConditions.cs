/*
 * Turns the range items of a state's converter binding into a list of range conditions. For each
 * RangeItem, the Input RangeValue yields four integer properties built by the private helpers: low
 * bound, low operator, high operator and high bound. These four form one rule, wrapped as a
 * "Condition" of type "Range". The result is a StructList holding one wrapped rule per range item,
 * in document order.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class StateConditions : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// These operator codes are what reach the output: NONE 0, EQ 1, GT 2, GTE 3, LT 4, LTE 5.
        /// </summary>
        enum OperatorMapping { NONE = 0, EQ, GT, GTE, LT, LTE }

        //<Property ID = "State" >
        //<Binding >
        //  <Property ID = "Converter" >
        //    < RangeConverter >
        //      < RangeItem >
        //        < Property ID = "Input" >
        //          < RangeValue >
        //            < Property ID = "Type" > RangeType </ Property >
        //            < Property ID = "LowCondition" > GTE </ Property >
        //           < Property ID = "HighCondition" > LTE </ Property >
        //            < Property ID = "LowLevel" > 100 </ Property >
        //            < Property ID = "HighLevel" > 150 </ Property >
        //          </ RangeValue >
        public StateConditions(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            var rangeItems = PropertyNavigator.Select(
                "Property[@ID='State']/Binding/Property[@ID='Converter']/RangeConverter/RangeItem");

            if (rangeItems == null)
            {
                return null;
            }

            // The list collects one struct per range item, built in the loop below.
            var conditions = new List<object>();

            foreach (XPathNavigator channelNavigator in rangeItems)
            {
                // If the Input RangeValue is missing, rangeValue is null and the helpers below give
                // their defaults, so the item keeps its place in the list.
                var rangeValue = channelNavigator.SelectNode("Property[@ID = 'Input'] / RangeValue");

                var rule = new List<object>();

                // The rule's entries come in this order. With the sample XML above (LowLevel 100,
                // GTE, LTE, HighLevel 150), the rule reads 100, 3, 5, 150.
                rule.AddIfNotNull(MigrateLhsValue(rangeValue));
                rule.AddIfNotNull(MigrateLhsOperator(rangeValue));
                rule.AddIfNotNull(MigrateRhsOperator(rangeValue));
                rule.AddIfNotNull(MigrateRhsValue(rangeValue));

                // The rule is wrapped twice: first as a named Condition of type Range, then inside
                // a single-item Value list, which gives each range item its own struct.
                var r = new Dictionary<string, object>();
                r.Add("Name", "Condition");
                r.Add("Type", "Range");
                r.Add("Value", rule);

                conditions.Add(new Dictionary<string, object>()
                {
                    { "Value", new List<object>() { r } }
                });
            }

            // When the binding has no range items, the conditions list is empty and is still
            // emitted.
            return Utility.GetDictionary("StateConditions", PropertyValueType.StructList, PropertyValueType.List, conditions);
        }

        private IDictionary<string, object> MigrateLhsValue(XPathNavigator channelNavigator)
        {
            // A missing node or text that is not an integer, such as "abc" or "10.5", gives 0.
            if (!int.TryParse(channelNavigator?.SelectSingleNode("Property[@ID = 'LowLevel']")?.InnerXml, out int value))
            {
                value = 0;
            }

            return CeateProperty("LhsValue", value);
        }

        private IDictionary<string, object> MigrateLhsOperator(XPathNavigator channelNavigator)
        {
            // A missing node leaves condition null, which GetOperatorCode maps to NONE, code 0.
            var condition = channelNavigator?.SelectSingleNode("Property[@ID = 'LowCondition']")?.InnerXml;

            return CeateProperty("LhsOperator", GetOperatorCode(condition));
        }

        private IDictionary<string, object> MigrateRhsOperator(XPathNavigator channelNavigator)
        {
            var condition = channelNavigator?.SelectSingleNode("Property[@ID = 'HighCondition']")?.InnerXml;

            return CeateProperty("RhsOperator", GetOperatorCode(condition));
        }

        private IDictionary<string, object> MigrateRhsValue(XPathNavigator channelNavigator)
        {
            // This works like the low bound: HighLevel "150" gives 150, and missing or non-integer
            // text gives 0.
            if (!int.TryParse(channelNavigator?.SelectSingleNode("Property[@ID = 'HighLevel']")?.InnerXml, out int value))
            {
                value = 0;
            }

            return CeateProperty("RhsValue", value);
        }

        /// <summary>
        /// Wraps a value as an Int-typed property dictionary under the given name.
        /// </summary>
        private IDictionary<string, object> CeateProperty(string property, int value)
        {
            return Utility.GetDictionary(property, PropertyValueType.Int, value);
        }

        /// <summary>
        /// When lowerCondition is true, the direction is swapped: GT with LT and GTE with LTE,
        /// while EQ and NONE stay as they are.
        /// </summary>
        private int GetOperatorCode(string condition, bool lowerCondition = false)
        {
            // Upper-casing lets "gte" or "Gte" match GTE; null or unknown text becomes NONE.
            if (!Enum.TryParse<OperatorMapping>(condition?.ToUpper(), out OperatorMapping mathOperator))
            {
                mathOperator = OperatorMapping.NONE;
            }

            if (lowerCondition)
            {
                switch (mathOperator)
                {
                    case OperatorMapping.GT:
                        mathOperator = OperatorMapping.LT;
                        break;

                    case OperatorMapping.GTE:
                        mathOperator = OperatorMapping.LTE;
                        break;

                    case OperatorMapping.LT:
                        mathOperator = OperatorMapping.GT;
                        break;

                    case OperatorMapping.LTE:
                        mathOperator = OperatorMapping.GTE;
                        break;

                    default:
                        break;
                }
            }

            // The cast gives the enum's numeric value; for example, LT gives 4.
            return (int)mathOperator;
        }
    }
}
