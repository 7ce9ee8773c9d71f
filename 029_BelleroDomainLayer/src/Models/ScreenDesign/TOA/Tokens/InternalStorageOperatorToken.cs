using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using System;
using System.Collections.Generic;
using System.Text;
using ErrorLevels = Bellero.DomainLayer.Interface.ErrorLevels;
using TokenTypes = Bellero.DomainLayer.Interface.TokenTypes;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    ///     Model class for InternalStorageOperatorToken.
    /// </summary>
    public class InternalStorageOperatorToken : AbstractActionToken
    {
        private ITargetService targetService;
        private InternalStorageOperations _selectedOperation;

        /// <summary>
        ///     Parameterized constructor.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        /// <param name="data">The data dictionary object.</param>
        /// <param name="service">The current ITargetService reference</param>
        public InternalStorageOperatorToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService service) : base(parentNode, data)
        {
            // The service is stored before validation can run, because target validation needs it
            // and the subscription below can call Validate at any time.
            targetService = service;
            if (data.TryGetValue("Operation", out var operation))
            {
                // ToString is used so a non-string stored value can still parse; a missing or
                // invalid value leaves the operation at the enum's zero member.
                if (Enum.TryParse(operation?.ToString(), out InternalStorageOperations selectedOperation))
                {
                    SelectedOperation = selectedOperation;
                }
            }

            // Revalidates whenever the target device changes, because whether the token is valid
            // depends on the target series.
            ServiceEventHandler?.Subscribe<TargetChangedEvent>(x => { Validate(); });

            Type = TokenTypes.InternalStorageOperator;
        }

        /// <summary>
        ///     Private parameterized constructor.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        /// <param name="service">The current ITargetService reference</param>
        private InternalStorageOperatorToken(TokenNode parentNode, ITargetService service)
            : base(parentNode, new Dictionary<string, object>())
        {
            // This path is used only by CreateDefault and does not subscribe to target changes, so
            // a default token revalidates only when validation runs by some other route.
            targetService = service;
            Type = TokenTypes.InternalStorageOperator;
        }
        #region Properties
        /// <summary>
        ///     Selected Operation property that holds current value.
        /// </summary>
        public InternalStorageOperations SelectedOperation
        {
            get
            {
                return _selectedOperation;
            }

            set
            {
                this.SetProperty(ref _selectedOperation, value, nameof(SelectedOperation));
            }
        }

        #endregion Properties

        #region methods
        /// <summary>
        /// create default Operation.
        /// </summary>
        /// <param name="parentNode">The parent node object to set.</param>
        /// <param name="service">The current ITargetService reference</param>
        /// <returns>Return new instance of InternalStorageOperatorToken.</returns>
        public static InternalStorageOperatorToken CreateDefault(TokenNode parentNode, ITargetService service)
        {
            // Upload is the starting operation for a new token.
            var operatorToken = new InternalStorageOperatorToken(parentNode, service)
            {
                SelectedOperation = InternalStorageOperations.Upload
            };
            return operatorToken;
        }

        /// <summary>
        /// Converts InternalStorageOperatorToken values into script.
        /// </summary>
        /// <returns>Returns the formatted script.</returns>
        public override string ToScript()
        {
            var script = new StringBuilder();
            // Only Upload and Download write a call name; any other value produces just "();".
            switch (SelectedOperation)
            {
                case InternalStorageOperations.Upload:
                    script.Append("InternalStorage.Upload");
                    break;
                case InternalStorageOperations.Download:
                    script.Append("InternalStorage.Download");
                    break;
            }

            // Both operations take no arguments.
            script.Append("(");
            script.Append(");\n");
            return script.ToString();
        }
        #endregion // methods

        #region protected and private methods

        /// <summary>
        ///     Method to clone the current object.
        /// </summary>
        /// <returns> returns cloned IToken instance.</returns>
        protected override IToken CloneInternal()
        {
            // The clone is built through the public constructor, so unlike a default token it does
            // subscribe to target changes, and it shares the same target service.
            return new InternalStorageOperatorToken(ParentNode,
                GetCloneDictionary(false), targetService);
        }

        /// <summary>
        ///     method to get dictionary of the current object.
        /// </summary>
        /// <param name="dictionary">resource array dictionary.</param>
        /// <param name="needValidationID">need validation id</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Only the operation is saved; the target service has to be supplied again when the
            // token is loaded.
            dictionary.Add("Type", "InternalStorage");
            dictionary.Add("Operation", SelectedOperation.ToString());
        }

        /// <summary>
        ///     Validations updates.
        /// </summary>
        /// <param name="errors">A list of ErrorIdentifiers.</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            ValidateTargetType(ref errors);
        }

        /// <summary>
        /// Method used to validate target type for current operation
        /// </summary>
        /// <param name="errors">ErrorIdentifier list</param>
        private void ValidateTargetType(ref IList<ErrorIdentifier> errors)
        {
            // Target type validations
            if (targetService != null)
            {
                // This dereferences the target and its device info without null checks, so both
                // must be set whenever a service is present.
                var targetName = targetService.Target.TargetDeviceInfo.SeriesName;
                // Only the HMIST6 and ST6000 series support these operations; every other series
                // gets a build error.
                if (targetName != "HMIST6" &&
                    targetName != "ST6000")
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "BUILD_ERROR_MESSAGE_INVALIDTARGET"));
                }
            }
        }
        #endregion // protected and private methods
    }
}
