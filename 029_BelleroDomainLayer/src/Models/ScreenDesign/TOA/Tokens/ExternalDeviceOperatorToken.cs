/*
 * Models a macro action that ejects, uploads or downloads through an external storage, and
 * converts it between three forms: a parsed script node, a string-keyed dictionary and generated
 * script text. The node constructor reads the operation from the callee text and the storage from
 * the first argument. The dictionary constructor reads the Operation and Storage strings, and
 * CreateDefault and CloneInternal both go through it. ToScript writes the call back as text, and
 * GetSaveDictionaryInternal writes the strings the dictionary constructor reads. The target
 * service is used only to filter the storage list offered by ExternalStorages, and it is handed on
 * to clones.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

    /// <summary>
    /// Used for the external device operation of the MACRO editor
    /// </summary>
    public class ExternalDeviceOperatorToken : AbstractActionToken
    {
        private ExternalDeviceOperations selectedOperation;
        private Storages selectedStorage;
        /// <summary>
        /// May be null; in that case ExternalStorages keeps SDCard in the list.
        /// </summary>
        private ITargetService targetService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalDeviceOperatorToken" /> class.
        /// </summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <param name="node">The node.</param>
        /// <param name="service">The service.</param>
        public ExternalDeviceOperatorToken(TokenNode parentNode, ScriptNode node, ITargetService service)
            : base(parentNode, node)
        {
            // Checked before anything is assigned, so a statement of any other node type fails
            // with ArgumentException.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.targetService = service;
            // A statement with no children leaves both selections at their enum defaults.
            if (node.Children.Count > 0)
            {
                // The first child is treated as the call: its child 0 holds the callee text and
                // its child 1 holds the argument list, as the two update methods expect.
                var callNode = node.Children?.First().As<ScriptNode>();
                this.UpdateSelectedOperationFromNode(callNode);
                this.UpdateSelectedStorageFromNode(callNode);
            }

            this.Type = TokenTypes.ExternalDeviceOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalDeviceOperatorToken" /> class.
        /// </summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <param name="data">The data.</param>
        /// <param name="service">The service.</param>
        public ExternalDeviceOperatorToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService service) : base(parentNode, data)
        {
            this.targetService = service;
            object value = string.Empty;
            // Missing keys, unrecognized strings or non-string values leave the selections at
            // their enum defaults, since nothing earlier sets them.
            if (data.TryGetValue("Operation", out value))
            {
                var operation = value as string;
                if (operation != null)
                {
                    this.UpdateSelectedOperation(operation);
                }
            }

            if (data.TryGetValue("Storage", out value))
            {
                var storage = value as string;
                if (storage != null)
                {
                    this.UpdateSelectedStorage(storage);
                }
            }

            this.Type = TokenTypes.ExternalDeviceOperator;
        }

        /// <summary>
        /// Gets the external  devices.
        /// </summary>
        /// <value>
        /// The external  devices.
        /// </value>
        public IEnumerable ExternalStorages
        {
            get
            {
                // The filter runs on each enumeration, so it reflects the service's target at read
                // time. USBFlashMemory is always dropped, and SDCard is also dropped when the
                // target reports SDCard as 0. If the service, target or device info is null, the
                // comparison becomes null == 0, which is false, so SDCard stays.
                return Enum.GetValues(typeof(Storages)).Cast<Storages>().Where(x =>
                {
                    if (this.targetService?.Target?.TargetDeviceInfo?.SDCard == 0)
                    {
                        return x != Storages.SDCard && x != Storages.USBFlashMemory;
                    }

                    return x != Storages.USBFlashMemory;
                });
            }
        }

        /// <summary>
        /// Gets or sets the selected operation.
        /// </summary>
        /// <value>
        /// The selected operation.
        /// </value>
        public ExternalDeviceOperations SelectedOperation
        {
            get { return this.selectedOperation; }
            set { this.SetProperty(ref this.selectedOperation, value, "SelectedOperation"); }
        }

        /// <summary>
        /// Gets or sets the Storage.
        /// </summary>
        /// <value>
        /// The Storage.
        /// </value>
        public Storages SelectedStorage
        {
            get { return this.selectedStorage; }
            set { this.SetProperty(ref this.selectedStorage, value, "SelectedStorage"); }
        }

        /// <summary>
        /// Creates the default.
        /// </summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <param name="service">The service.</param>
        /// <returns>Returns the token of type ExternalDeviceOperatorToken</returns>
        public static IToken CreateDefault(TokenNode parentNode, ITargetService service)
        {
            // The empty dictionary leaves both selections at their defaults, and the initializer
            // then sets Eject and SDCard.
            return new ExternalDeviceOperatorToken(parentNode, new Dictionary<string, object>(), service)
            {
                SelectedOperation = ExternalDeviceOperations.Eject,
                SelectedStorage = Storages.SDCard
            };
        }

        /// <inheritdoc/>
        public override string ToScript()
        {
            var scriptBuilder = new StringBuilder();
            // For Eject with SDCard this produces "ExternalDevice.Eject(SDCard);\n", which is the
            // callee text and argument the two FromNode methods parse back. An operation outside
            // the three cases writes no callee name.
            switch (this.SelectedOperation)
            {
                case ExternalDeviceOperations.Eject:
                    scriptBuilder.Append("ExternalDevice.Eject");
                    break;
                case ExternalDeviceOperations.Upload:
                    scriptBuilder.Append("ExternalDevice.Upload");
                    break;
                case ExternalDeviceOperations.Download:
                    scriptBuilder.Append("ExternalDevice.Download");
                    break;
            }

            scriptBuilder.Append("(");
            // The storage is written by its enum member name, so any member, including
            // USBFlashMemory, can appear in the script.
            scriptBuilder.Append(this.SelectedStorage);
            scriptBuilder.Append(");\n");
            return scriptBuilder.ToString();
        }

        /// <inheritdoc/>
        protected override IToken CloneInternal()
        {
            // The target service is passed on so the clone filters ExternalStorages against the
            // same target.
            return new ExternalDeviceOperatorToken(this.ParentNode, this.GetCloneDictionary(false), this.targetService);
        }

        /// <inheritdoc/>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Only these three keys are written; the base save method is not called here.
            dictionary.Add("Type", "ExternalDevice");
            dictionary.Add("Operation", GetSelectedOperationString(this.SelectedOperation));
            dictionary.Add("Storage", GetSelectedStorageString(this.SelectedStorage));
        }

        /// <summary>
        /// Gets the selected operation string.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns>Returns string</returns>
        private static string GetSelectedOperationString(ExternalDeviceOperations operation)
        {
            switch (operation)
            {
                case ExternalDeviceOperations.Eject:
                    return "Eject";
                case ExternalDeviceOperations.Upload:
                    return "Upload";
                case ExternalDeviceOperations.Download:
                    return "Download";
                default:
                    return "Eject";
            }
        }

        /// <summary>
        /// Gets the selected storage string.
        /// </summary>
        /// <param name="storage">The storage.</param>
        /// <returns>Returns string</returns>
        private static string GetSelectedStorageString(Storages storage)
        {
            // Only SDCard keeps its own name; every other member, including USBFlashMemory, is
            // saved as USBStorage.
            switch (storage)
            {
                case Storages.SDCard:
                    return "SDCard";
                case Storages.USBStorage:
                    return "USBStorage";
                default:
                    return "USBStorage";
            }
        }

        /// <summary>
        /// Updates the operation string.
        /// </summary>
        /// <param name="operation">The operation string.</param>
        private void UpdateSelectedOperation(string operation)
        {
            // There is no default branch, so an unrecognized string keeps the current operation.
            switch (operation)
            {
                case "Eject":
                    this.SelectedOperation = ExternalDeviceOperations.Eject;
                    break;
                case "Upload":
                    this.SelectedOperation = ExternalDeviceOperations.Upload;
                    break;
                case "Download":
                    this.SelectedOperation = ExternalDeviceOperations.Download;
                    break;
            }
        }

        /// <summary>
        /// Updates the selected operation from node.
        /// </summary>
        /// <param name="node">The node.</param>
        private void UpdateSelectedOperationFromNode(ScriptNode node)
        {
            if (node.Children.Count < 1)
            {
                return;
            }

            // The callee must match the full text, for example "ExternalDevice.Upload"; any other
            // text leaves the operation unchanged.
            var scriptNodeOperation = node.Children[0].As<ScriptNode>().ToString();
            switch (scriptNodeOperation)
            {
                case "ExternalDevice.Eject":
                    this.SelectedOperation = ExternalDeviceOperations.Eject;
                    break;
                case "ExternalDevice.Upload":
                    this.SelectedOperation = ExternalDeviceOperations.Upload;
                    break;
                case "ExternalDevice.Download":
                    this.SelectedOperation = ExternalDeviceOperations.Download;
                    break;
            }
        }

        /// <summary>
        /// Updates the storage string.
        /// </summary>
        /// <param name="storage">The storage string.</param>
        private void UpdateSelectedStorage(string storage)
        {
            switch (storage)
            {
                case "SDCard":
                    this.SelectedStorage = Storages.SDCard;
                    break;
                case "USBStorage":
                    this.SelectedStorage = Storages.USBStorage;
                    break;
            }
        }

        /// <summary>
        /// Updates the selected storage from node.
        /// </summary>
        /// <param name="node">The node.</param>
        private void UpdateSelectedStorageFromNode(ScriptNode node)
        {
            // Fewer than two children means there is no argument list, so the storage is left
            // unchanged.
            if (node.Children.Count < 2)
            {
                return;
            }

            // Takes the first script-node argument. With no argument, the fallback "0" is parsed
            // by Enum.TryParse as the numeric value 0, so the storage becomes the zero-valued
            // member. Any member name is accepted here, whereas UpdateSelectedStorage maps only
            // two names.
            var scriptNodeStorage = node.Children[1].As<ScriptNode>().Children?.OfType<ScriptNode>()?.FirstOrDefault()?.ToString() ?? "0";
            Storages selectedStorage;
            if (Enum.TryParse(scriptNodeStorage, out selectedStorage))
            {
                this.SelectedStorage = selectedStorage;
            }
        }
    }
}
