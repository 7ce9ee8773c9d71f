/*
 * Models a trigger token that pairs a gesture with a physical key. Both are kept as enums, read
 * from a data dictionary under "EventType" and "PhysicalKey" and written back under the same keys.
 * The constructor parses each entry through its string form, so saved enum values round-trip
 * through ToString and Enum.TryParse. Clone passes the save dictionary to the constructor and then
 * sets both properties again.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class PhysicalKeyTriggerToken : AbstractTriggerToken
    {
        #region Variables
        private PhysicalKeyGestureTypes gestureType;
        private PhysicalKeyTypes keyType;
        #endregion

        #region Properties
        public PhysicalKeyGestureTypes SelectedGesture
        {
            get { return this.gestureType; }
            set { this.SetProperty(ref this.gestureType, value, "SelectedGesture"); }
        }

        public PhysicalKeyTypes SelectedKey
        {
            get { return this.keyType; }
            set { this.SetProperty(ref this.keyType, value, "SelectedKey"); }
        }
        #endregion

        #region Constructor
        public PhysicalKeyTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object value = string.Empty;
            // A null value is replaced by "0", which Enum.TryParse reads as underlying value 0;
            // text that matches no member name or number leaves the property unchanged.
            if (data.TryGetValue("EventType", out value))
            {
                var valueTemp = value?.ToString();

                if (valueTemp == null)
                    valueTemp = "0";

                PhysicalKeyGestureTypes tempValue;
                if (System.Enum.TryParse(valueTemp, out tempValue))
                    this.SelectedGesture = tempValue;
            }

            if(data.TryGetValue("PhysicalKey", out value))
            {
                var valueTemp = value?.ToString();

                if (valueTemp == null)
                    valueTemp = "0";

                PhysicalKeyTypes tempValue;
                if (System.Enum.TryParse(valueTemp, out tempValue))
                    this.SelectedKey = tempValue;
            }

            this.Type = TokenTypes.PhysicalKeyTrigger;
        }
        #endregion

        #region Methods

        public static PhysicalKeyTriggerToken CreateDefault(TokenNode parentNode)
        {
            IDictionary<string, object> data = new Dictionary<string, object>();

            // The gesture is stored as a GestureTypes value; the constructor keeps it only if its
            // ToString text also parses as a PhysicalKeyGestureTypes value.
            data.Add("EventType", GestureTypes.DoubleTap);
            data.Add("PhysicalKey", PhysicalKeyTypes.Minus_1st);

            return new PhysicalKeyTriggerToken(parentNode, data);
        }

        protected override IToken CloneInternal()
        {
            // Both properties are set again after construction, so the clone matches this token
            // even when a parse in the constructor did not succeed.
            return new PhysicalKeyTriggerToken(this.ParentNode, this.GetSaveDictionary())
            {
                SelectedGesture = this.SelectedGesture,
                SelectedKey = this.SelectedKey
            };
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // Values are stored as boxed enums; the constructor reads them back by their ToString
            // names.
            dictionary.Add("EventType", this.SelectedGesture);
            dictionary.Add("PhysicalKey", this.SelectedKey);
        }

        #endregion
    }
}
