/*
 * Builds an action token that renders as a call to ExportAlarmData with three arguments: the
 * append flag, the latest-data flag, and the export mode. The public constructor reads these from
 * a dictionary using TryParse, so a missing or unparseable entry leaves the field at its default,
 * which is false or the enum's default value. The private constructor skips the parsing and is
 * used only by CreateDefault. The save dictionary writes the same three keys the constructor
 * reads, which lets CloneInternal round-trip the state.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Helpers.ScreenDesign;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class ExportAlarmDataOperatorToken : AbstractActionToken
    {
        private bool _appendToExistingFile;
        private bool _exportLatestData;
        private ExportAlarmMode _selectedOperation;

        public ExportAlarmDataOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            if (data.TryGetValue("SelectedOperation", out var selectedOperation))
            {
                // The value is converted to a string and parsed as an enum name, so the enum value
                // saved under "SelectedOperation" parses back through its name.
                if (Enum.TryParse(selectedOperation?.ToString(), out ExportAlarmMode selectedOperationEnum))
                {
                    SelectedOperation = selectedOperationEnum;
                }
            }

            if (data.TryGetValue("ExportLatestData", out var exportLatestData))
            {
                if (bool.TryParse(exportLatestData?.ToString(), out var isLatestData))
                {
                    // This flag is written straight to the field rather than through the property
                    // setter. The other two values go through their setters.
                    _exportLatestData = isLatestData;
                }
            }

            if (data.TryGetValue("AppendToExistingFile", out var appendToExistingFile))
            {
                if (bool.TryParse(appendToExistingFile?.ToString(), out var isAppendToExistingFile))
                {
                    AppendToExistingFile = isAppendToExistingFile;
                }
            }

            // Type is set last, after the data is read.
            Type = TokenTypes.ExportAlarmDataOperator;
        }

        /// <summary>
        /// An empty dictionary is passed to the base constructor, and the data-reading logic of the
        /// public constructor is not run.
        /// </summary>
        private ExportAlarmDataOperatorToken(TokenNode parentNode) : base(parentNode, new Dictionary<string, object>())
        {
            Type = TokenTypes.ExportAlarmDataOperator;
        }

        public bool AppendToExistingFile
        {
            get => _appendToExistingFile;
            set => SetProperty(ref _appendToExistingFile, value);
        }

        public bool ExportLatestData
        {
            get => _exportLatestData;
            set => SetProperty(ref _exportLatestData, value);
        }

        public ExportAlarmMode SelectedOperation
        {
            get => _selectedOperation;
            set => SetProperty(ref _selectedOperation, value);
        }


        /// <summary>
        /// The default token spells out both flags as false and the mode as Log.
        /// </summary>
        public static ExportAlarmDataOperatorToken CreateDefault(TokenNode parentNode) =>
            new ExportAlarmDataOperatorToken(parentNode)
            {
                ExportLatestData = false, AppendToExistingFile = false, SelectedOperation = ExportAlarmMode.Log
            };

        public override string ToScript()
        {
            var sb = new StringBuilder();
            sb.Append("ExportAlarmData");
            sb.Append("(");
            // Booleans and enums append their ToString text. For example, append false, latest
            // true and mode Log give "ExportAlarmData(False, True, Log);\n".
            sb.Append(AppendToExistingFile);
            sb.Append(", ");
            sb.Append(ExportLatestData);
            sb.Append(", ");
            sb.Append(SelectedOperation);
            // The script ends with a semicolon and a newline, so it forms a complete statement
            // rather than an operand.
            sb.Append(");\n");
            return sb.ToString();
        }

        protected override IToken CloneInternal()
        {
            // The copy is rebuilt from GetCloneDictionary, so all three values pass through the
            // parsing in the public constructor.
            return new ExportAlarmDataOperatorToken(ParentNode, GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The base entries are written first, and this token's keys are added after them.
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            dictionary.Add("Type", "ExportAlarmData");
            dictionary.Add("ExportLatestData", ExportLatestData);
            dictionary.Add("AppendToExistingFile", AppendToExistingFile);
            // The enum itself is stored, not its name. The constructor recovers it from its
            // ToString text.
            dictionary.Add("SelectedOperation", SelectedOperation);
        }
    }
}
