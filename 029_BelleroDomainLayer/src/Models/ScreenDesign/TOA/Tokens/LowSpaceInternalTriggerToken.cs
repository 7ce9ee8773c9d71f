/*
 * Models a trigger token that holds a minimum free-space value. The constructor reads that value
 * from a data dictionary, and saving writes it back with a fixed storage tag. Validation reports
 * an error when the value is below 1 or when the target's series name is not one of two accepted
 * names. After loading Space, the constructor subscribes to target-change events so that
 * Validate(false) runs again whenever the target changes. Clone and save both go through the
 * dictionary form, so Space round-trips as an int.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Low space internal trigger class
    /// </summary>
    public class LowSpaceInternalTriggerToken : AbstractTriggerToken
    {
        #region Variable declarations
        /// <summary>
        /// Backing field for Space; any value below 1 fails validation under the "FreeSpace" key.
        /// </summary>
        private int           _space;
        /// <summary>
        /// Supplies the target device info for the series check; when it is null that check is
        /// skipped.
        /// </summary>
        private ITargetService targetService;
        #endregion

        #region Properties
        public int Space
        {
            get { return this._space; }
            set { this.SetProperty(ref this._space, value, "Space"); }
        }
        #endregion

        #region Constructor
        public LowSpaceInternalTriggerToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService service)
            : base(parentNode, data)
        {
            this.targetService = service;
            // Update to UI properties based on data
            object value;
            // A missing key or a value whose text is not an integer leaves Space at 0, which then
            // fails the minimum check; a boxed 42 or the string "42" both become 42.
            if (data.TryGetValue("Space", out value))
            {
                int tempInt;
                if (int.TryParse(value.ToString(), out tempInt))
                {
                    this.Space = tempInt;
                }
            }

            // No subscription is made when ServiceEventHandler is null; otherwise a target change
            // re-runs validation because the series check depends on the current target.
            this.ServiceEventHandler?.Subscribe<TargetChangedEvent>((x) =>
            {
                this.Validate(false);
                return;
            });
            this.Type = TokenTypes.LowSpaceInternalTrigger;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The empty dictionary leaves Space at 0 in the constructor, and the initializer then
        /// raises it to 1, the lowest value that passes validation.
        /// </summary>
        public static LowSpaceInternalTriggerToken CreateDefault(TokenNode parentNode, ITargetService service)
        {
            IDictionary<string, object> data = new Dictionary<string, object>();
            return new LowSpaceInternalTriggerToken(parentNode, data, service)
            {
                Space = 1
            };
        }

        protected override IToken CloneInternal()
        {
            // The clone is rebuilt from the dictionary form and gets the same target service, so
            // its own constructor subscribes to target changes again.
            return new LowSpaceInternalTriggerToken(this.ParentNode, this.GetCloneDictionary(false), this.targetService);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            
            dictionary.Add("Space", this.Space);
            // "Storage" is always written as "LocalStorage"; the constructor never reads it back.
            dictionary.Add("Storage", "LocalStorage");
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            this.ValidateIntMin(this.Space,
                1,
                "FreeSpace",
                ref errors);

            this.ValidateTargetType(ref errors);

        }
        /// <summary>
        /// Adds an error when the target device series does not support this trigger.
        /// </summary>
        /// <param name="errors"></param>
        private void ValidateTargetType(ref IList<ErrorIdentifier> errors)
        {
            if(this.targetService != null)
            {
                var count = this.targetService.Target.TargetDeviceInfo.SeriesName;
                // Only "HMIST6" and "ST6000" pass; any other series name, null included, falls to
                // default and adds the invalid-target build error.
                switch (count)
                {
                    case "HMIST6":
                    case "ST6000":
                        break;
                    default:
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALIDTARGET"));
                        break;
                }
            }
        }
        #endregion
    }
}
