namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

    /// <summary>
    /// The result operation trigger token.
    /// </summary>
    public class ResultOperationTriggerToken : AbstractTriggerToken
    {
        #region Fields

        /// <summary>
        /// The selected result.
        /// </summary>
        private OperationResults selectedResult;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultOperationTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        public ResultOperationTriggerToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // Only the exact texts "Success" and "Fail" are recognised; anything else, or a
            // missing key, leaves the enum default.
            object resultOperationName = string.Empty;
            if (data.TryGetValue("Result", out resultOperationName))
            {
                var strOperationName = resultOperationName as string;
                if (strOperationName != null)
                {
                    switch (strOperationName)
                    {
                        case "Success":
                            this.SelectedResult = OperationResults.Success;
                            break;
                        case "Fail":
                            this.SelectedResult = OperationResults.Failure;
                            break;
                    }
                }
            }

            // Type is assigned after the result so it is set on every construction path.
            this.Type = TokenTypes.ResultOperationTrigger;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the selected result.
        /// </summary>
        public OperationResults SelectedResult
        {
            get
            {
                return this.selectedResult;
            }

            set
            {
                this.SetProperty(ref this.selectedResult, value, "SelectedResult");
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates the default.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <returns>
        /// The <see cref="ResultOperationTriggerToken"/>.
        /// </returns>
        public static ResultOperationTriggerToken CreateDefault(TokenNode parentNode)
        {
            var parameters = new Dictionary<string, object>();
            // An empty dictionary gives the enum default as the selected result.
            return new ResultOperationTriggerToken(parentNode, parameters);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clone internal.
        /// </summary>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt from the save dictionary, so SelectedResult survives only
            // through the "Result" entry.
            return new ResultOperationTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// To get save dictionary internal.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary.
        /// </param>
        /// <param name="needValidationID">
        /// The need Validation ID.
        /// </param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Failure is saved as "Fail", the same word the constructor matches; every other value
            // is saved as "Success".
            string name = "Success";
            switch (this.SelectedResult)
            {
                case OperationResults.Success:
                    name = "Success";
                    break;
                case OperationResults.Failure:
                    name = "Fail";
                    break;
                default:
                    name = "Success";
                    break;
            }

            dictionary.Add("Result", name);
        }

        #endregion
    }
}
