/*
 * Represents one trend-graph action in a screen script, built either from a parsed script
 * statement or from a saved dictionary. The node path reads a statement laid out as object name,
 * operation, then its arguments; the dictionary path reads named keys. After either path, the
 * selected operation decides which extra values are read, saved, validated and written back as
 * script. NewDataPoint and PastDataPoint use a data-point count, NewTime and PastTime use a
 * frequency and unit, and ModeChange uses neither.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;

    public class TrendGraphOperatorToken : ScreenObjectSelectActionToken
    {
        /// <summary>
        /// Count used only by NewDataPoint and PastDataPoint; both constructors start it at 1.
        /// </summary>
        private int dataPoint;

        /// <summary>
        /// Interval amount used only by NewTime and PastTime, paired with selectedUnit.
        /// </summary>
        private int frequency;

        private TrendGraphOperations selectedOperation;

        private FrequencyUnits selectedUnit;

        /// <summary>
        /// Parses from a script tree: the first child's second child holds the arguments in order,
        /// as name, operation, count or frequency, and unit.
        /// </summary>
        public TrendGraphOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // Defaults are set before parsing, so any value the statement lacks or that fails to
            // parse stays 1.
            this.DataPoint = 1;
            this.Frequency = 1;

            if (node.Children.Count > 0)
            {
                var dataNode = node.Children.First().As<ScriptNode>();
                this.UpdatePropertiesFromNode(dataNode);
            }

            this.Type = TokenTypes.TrendGraphOperator;
        }

        /// <summary>
        /// Builds from a saved or cloned dictionary: the operation is read first because it decides
        /// which of the remaining keys are looked at.
        /// </summary>
        public TrendGraphOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(parentNode, data, root)
        {
            object objValue;

            // If "Operation" is missing or not a string, SelectedOperation keeps the field's
            // default enum value instead of becoming ModeChange.
            if (data.TryGetValue("Operation", out objValue))
            {
                var operation = objValue as string;
                if (operation != null)
                {
                    this.UpdateSelectedOperation(operation);
                }
            }

            this.DataPoint = 1;
            this.Frequency = 1;

            switch (this.SelectedOperation)
            {
                case TrendGraphOperations.NewDataPoint:
                case TrendGraphOperations.PastDataPoint:
                    this.UpdateDataPoint(data);
                    break;
                case TrendGraphOperations.NewTime:
                case TrendGraphOperations.PastTime:
                    this.UpdateFrequency(data);
                    break;
            }

            this.Type = TokenTypes.TrendGraphOperator;
        }

        public int DataPoint
        {
            get
            {
                return this.dataPoint;
            }

            set
            {
                this.SetProperty(ref this.dataPoint, value, "DataPoint");
            }
        }

        public int Frequency
        {
            get
            {
                return this.frequency;
            }

            set
            {
                this.SetProperty(ref this.frequency, value, "Frequency");
            }
        }

        public override bool IsLocalOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Selectable targets are the root and its descendants whose settings name TrendGraph as
        /// the target type, compared ordinally; with no root the list is empty.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects =>
            this.rootObject?.DescendantsAndSelf()
                       ?.Where(x => string.Equals(x.GetSettings().GetBlocklyTargetObjectType(), nameof(ScreenObjectTypes.TrendGraph), StringComparison.Ordinal))
                   ?? new ReadOnlyCollection<IPropertyObject>(new List<IPropertyObject>());

        public TrendGraphOperations SelectedOperation
        {
            get
            {
                return this.selectedOperation;
            }

            set
            {
                this.SetProperty(ref this.selectedOperation, value, "SelectedOperation");
            }
        }

        public FrequencyUnits SelectedUnit
        {
            get
            {
                return this.selectedUnit;
            }

            set
            {
                this.SetProperty(ref this.selectedUnit, value, "SelectedUnit");
            }
        }

        /// <summary>
        /// The empty dictionary leaves every field at its constructor default, so each value is
        /// then set explicitly; with no trend graph present the selected name is null.
        /// </summary>
        public static IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            var trendGraphOperator = new TrendGraphOperatorToken(parentNode, new Dictionary<string, object>(), root);
            trendGraphOperator.SelectedObjectName = trendGraphOperator.Objects?.FirstOrDefault()?.Name;
            trendGraphOperator.SelectedOperation = TrendGraphOperations.ModeChange;
            trendGraphOperator.DataPoint = 1;
            trendGraphOperator.Frequency = 1;
            trendGraphOperator.SelectedUnit = FrequencyUnits.Day;
            return trendGraphOperator;
        }

        /// <summary>
        /// Writes the enum names, which UpdatePropertiesFromNode parses back. For example, object
        /// Graph1 with NewTime, frequency 5 and Hour gives "TrendGraph(Graph1, NewTime, 5,
        /// Hour);\n", and ModeChange gives "TrendGraph(Graph1, ModeChange);\n".
        /// </summary>
        public override string ToScript()
        {
            var builder = new StringBuilder();
            builder.Append("TrendGraph");
            builder.Append("(");
            // A null name appends nothing, producing "TrendGraph(, ModeChange);\n".
            builder.Append(this.SelectedObjectName);
            builder.Append(", ");
            builder.Append(this.SelectedOperation);
            switch (this.SelectedOperation)
            {
                case TrendGraphOperations.NewDataPoint:
                case TrendGraphOperations.PastDataPoint:
                    builder.Append(", ");
                    builder.Append(this.DataPoint);
                    break;
                case TrendGraphOperations.NewTime:
                case TrendGraphOperations.PastTime:
                    builder.Append(", ");
                    builder.Append(this.Frequency);
                    builder.Append(", ");
                    builder.Append(this.SelectedUnit);
                    break;
            }

            builder.Append(");\n");
            return builder.ToString();
        }

        /// <summary>
        /// The copy goes through the dictionary constructor, so it keeps only the values that the
        /// current operation saves.
        /// </summary>
        protected override IToken CloneInternal()
        {
            this.UnsubscribeEvents();
            return new TrendGraphOperatorToken(this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        /// <summary>
        /// Saves only the keys the current operation uses, under the same strings the dictionary
        /// constructor reads back.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            dictionary.Add("Type", nameof(ScreenObjectTypes.TrendGraph));
            dictionary.Add("Operation", GetSelectedOperationString(this.SelectedOperation));

            switch (this.SelectedOperation)
            {
                case TrendGraphOperations.NewDataPoint:
                case TrendGraphOperations.PastDataPoint:
                    dictionary.Add("DataPoint", this.DataPoint);
                    break;
                case TrendGraphOperations.NewTime:
                case TrendGraphOperations.PastTime:
                    dictionary.Add("Frequency", this.Frequency);
                    dictionary.Add("Unit", GetSelectedUnitString(this.SelectedUnit));
                    break;
            }
        }

        /// <summary>
        /// Only the value the current operation uses is checked against a minimum of 1, so a stale
        /// DataPoint under a time operation never raises an error.
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            if (this.SelectedOperation == TrendGraphOperations.NewDataPoint || this.SelectedOperation == TrendGraphOperations.PastDataPoint)
            {
                this.ValidateIntMin(this.DataPoint, 1, nameof(this.DataPoint), ref errors);
            }

            if (this.SelectedOperation == TrendGraphOperations.NewTime || this.SelectedOperation == TrendGraphOperations.PastTime)
            {
                // The frequency is reported under the name "Time" rather than its property name.
                this.ValidateIntMin(this.Frequency, 1, "Time", ref errors);
            }
        }

        /// <summary>
        /// Any operation other than the four listed saves as "ModeChange", matching
        /// UpdateSelectedOperation's fallback.
        /// </summary>
        private static string GetSelectedOperationString(TrendGraphOperations operation)
        {
            switch (operation)
            {
                case TrendGraphOperations.NewDataPoint:
                    return "NewDataPoint";
                case TrendGraphOperations.PastDataPoint:
                    return "PastDataPoint";
                case TrendGraphOperations.NewTime:
                    return "NewTime";
                case TrendGraphOperations.PastTime:
                    return "PastTime";
                default:
                    return "ModeChange";
            }
        }

        /// <summary>
        /// Any unit other than the three listed saves as "Day", matching the fallback in
        /// UpdateFrequency.
        /// </summary>
        private static string GetSelectedUnitString(FrequencyUnits unit)
        {
            switch (unit)
            {
                case FrequencyUnits.Hour:
                    return "Hour";
                case FrequencyUnits.Minutes:
                    return "Minutes";
                case FrequencyUnits.Second:
                    return "Second";
                default:
                    return "Day";
            }
        }

        /// <summary>
        /// The value is parsed from its ToString form, so both a boxed int and a numeric string
        /// load; a missing key or unparseable value leaves DataPoint unchanged.
        /// </summary>
        private void UpdateDataPoint(IDictionary<string, object> data)
        {
            object objValue;

            if (data.TryGetValue("DataPoint", out objValue))
            {
                var dataPoint = 0;
                if (int.TryParse(objValue?.ToString(), out dataPoint))
                {
                    this.DataPoint = dataPoint;
                }
            }
        }

        /// <summary>
        /// The count sits at the same argument position that UpdateFrequencyFromNode reads as the
        /// frequency.
        /// </summary>
        private void UpdateDataPointFromNode(ScriptNode node)
        {
            // This reads the third child, the count; when it is absent the "1" fallback applies.
            var value = node.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(2)?.ToString() ?? "1";
            int dataPoint;
            // A non-numeric argument fails the parse and leaves the earlier value, normally 1.
            if (int.TryParse(value, out dataPoint))
            {
                this.DataPoint = dataPoint;
            }
        }

        /// <summary>
        /// Reads the frequency the same way as UpdateDataPoint, then maps the unit string.
        /// </summary>
        private void UpdateFrequency(IDictionary<string, object> data)
        {
            object objValue;

            if (data.TryGetValue("Frequency", out objValue))
            {
                var frequency = 0;
                if (int.TryParse(objValue?.ToString(), out frequency))
                {
                    this.Frequency = frequency;
                }
            }

            // A present but unrecognised or non-string unit becomes Day; a missing "Unit" key
            // leaves SelectedUnit at its prior value.
            if (data.TryGetValue("Unit", out objValue))
            {
                switch (objValue as string)
                {
                    case "Hour":
                        this.SelectedUnit = FrequencyUnits.Hour;
                        break;
                    case "Minutes":
                        this.SelectedUnit = FrequencyUnits.Minutes;
                        break;
                    case "Second":
                        this.SelectedUnit = FrequencyUnits.Second;
                        break;
                    default:
                        this.SelectedUnit = FrequencyUnits.Day;
                        break;
                }
            }
        }

        /// <summary>
        /// The frequency is the third argument and the unit the fourth, matching the order ToScript
        /// writes them.
        /// </summary>
        private void UpdateFrequencyFromNode(ScriptNode node)
        {
            var value = node.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(2)?.ToString() ?? "1";
            int frequency;
            if (int.TryParse(value, out frequency))
            {
                this.Frequency = frequency;
            }

            // The "0" fallback is parsed by Enum.TryParse as the numeric value 0, so a statement
            // without a unit gets the unit whose value is 0.
            value = node.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(3)?.ToString() ?? "0";
            FrequencyUnits unit;
            if (Enum.TryParse(value, out unit))
            {
                this.SelectedUnit = unit;
            }
        }

        /// <summary>
        /// Fewer than two children means the statement carries no argument node, so all values keep
        /// their defaults.
        /// </summary>
        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            if (node.Children.Count < 2)
            {
                return;
            }

            var dataNode = node.Children[1].As<ScriptNode>();

            var name = dataNode.Children?.OfType<ScriptNode>()?.FirstOrDefault()?.ToString() ?? string.Empty;
            // The name is kept only if some object under the root has exactly that name, compared
            // ordinally; otherwise SelectedObjectName becomes null.
            this.SelectedObjectName = this.rootObject?.DescendantsAndSelf()?.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.Ordinal))?.Name;

            // Enum.TryParse is case-sensitive here and also accepts numbers, so the "0" fallback
            // selects the operation whose value is 0, and an unknown word leaves SelectedOperation
            // unchanged.
            var value = dataNode.Children?.OfType<ScriptNode>()?.ElementAtOrDefault(1)?.ToString() ?? "0";
            TrendGraphOperations operation;
            if (Enum.TryParse(value, out operation))
            {
                this.SelectedOperation = operation;
            }

            // Runs after the operation is parsed, so only the arguments that operation uses are
            // read.
            switch (this.SelectedOperation)
            {
                case TrendGraphOperations.NewDataPoint:
                case TrendGraphOperations.PastDataPoint:
                    this.UpdateDataPointFromNode(dataNode);
                    break;
                case TrendGraphOperations.NewTime:
                case TrendGraphOperations.PastTime:
                    this.UpdateFrequencyFromNode(dataNode);
                    break;
            }
        }

        /// <summary>
        /// Maps saved operation strings exactly and case-sensitively; any other string becomes
        /// ModeChange.
        /// </summary>
        private void UpdateSelectedOperation(string operation)
        {
            switch (operation)
            {
                case "NewDataPoint":
                    this.SelectedOperation = TrendGraphOperations.NewDataPoint;
                    break;
                case "PastDataPoint":
                    this.SelectedOperation = TrendGraphOperations.PastDataPoint;
                    break;
                case "NewTime":
                    this.SelectedOperation = TrendGraphOperations.NewTime;
                    break;
                case "PastTime":
                    this.SelectedOperation = TrendGraphOperations.PastTime;
                    break;
                default:
                    this.SelectedOperation = TrendGraphOperations.ModeChange;
                    break;
            }
        }
    }
}
