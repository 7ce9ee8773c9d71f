namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

    /// <summary>
    /// The runtime application trigger token.
    /// </summary>
    public class RuntimeApplicationTriggerToken : AbstractTriggerToken
    {
        #region Fields

        /// <summary>
        /// The selected condition.
        /// </summary>
        private RuntimeAppConditions selectedCondition;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeApplicationTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        public RuntimeApplicationTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Only the exact texts "Start" and "Stop" are recognised; anything else, or a missing
            // key, leaves the enum default.
            object resultOperationName = string.Empty;
            if (data.TryGetValue("Condition", out resultOperationName))
            {
                var strOperationName = resultOperationName as string;
                if (strOperationName != null)
                {
                    switch (strOperationName)
                    {
                        case "Start":
                            this.SelectedCondition = RuntimeAppConditions.Start;
                            break;
                        case "Stop":
                            this.SelectedCondition = RuntimeAppConditions.Stop;
                            break;
                    }
                }
            }

            this.Type = TokenTypes.RuntimeApplicationTrigger;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the selected condition.
        /// </summary>
        public RuntimeAppConditions SelectedCondition
        {
            get
            {
                return this.selectedCondition;
            }

            set
            {
                this.SetProperty(ref this.selectedCondition, value, "SelectedCondition");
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
        /// The <see cref="RuntimeApplicationTriggerToken"/>.
        /// </returns>
        public static RuntimeApplicationTriggerToken CreateDefault(TokenNode parentNode)
        {
            var parameters = new Dictionary<string, object>();
            // An empty dictionary gives the enum default as the selected condition.
            return new RuntimeApplicationTriggerToken(parentNode, parameters);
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
            // The copy is rebuilt from the save dictionary, so SelectedCondition survives only
            // through the "Condition" entry.
            return new RuntimeApplicationTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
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
            // Values other than Start and Stop are saved as "Start", so on reload they become
            // Start.
            string name = "Start";
            switch (this.SelectedCondition)
            {
                case RuntimeAppConditions.Start:
                    name = "Start";
                    break;
                case RuntimeAppConditions.Stop:
                    name = "Stop";
                    break;
                default:
                    name = "Start";
                    break;
            }

            dictionary.Add("Condition", name);
        }

        #endregion
    }
}
