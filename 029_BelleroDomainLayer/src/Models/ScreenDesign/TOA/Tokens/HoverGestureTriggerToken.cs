using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// A concrete class which is a mouse hover trigger token
    /// </summary>
    public class HoverGestureTriggerToken : GestureTriggerTokenBase
    {
        #region . constructors .

        /// <summary>
        /// Initializes a new instance of the <see cref="HoverGestureTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">
        /// A parent node
        /// </param>
        /// <param name="data">
        /// A data as a key-value pair
        /// </param>
        public HoverGestureTriggerToken(TokenNode parentNode, 
            System.Collections.Generic.IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Set after the base constructor, so while the base constructor runs, Type still holds
            // whatever the base classes left in it.
            this.Type = TokenTypes.HoverGestureTrigger;
        }
        #endregion
        protected override GestureTriggerTokenBase CreateCloneInstance()
        {
            // Builds the copy from the clone dictionary without validation IDs; CloneInternal then
            // copies the gesture fields over it.
            return new HoverGestureTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }
        #region Protected Methods

        /// <summary>
        /// Get a gesture enum type using a gesture string.
        /// </summary>
        /// <param name="gestureName">
        /// A gesture string
        /// </param>
        /// <returns>
        /// The <see cref="GestureTypes"/> type.
        /// </returns>
        protected override GestureTypes GetGestureType(string gestureName)
        {
            // An unknown or empty name falls back to MouseEnter. Every name in the map is
            // accepted, including click gestures.
            GestureTypes mappedGesture = GestureTypes.MouseEnter;
            if (this.GestureTypeMap.ContainsKey(gestureName))
            {
                mappedGesture = this.GestureTypeMap[gestureName];
            }

            return mappedGesture;
        }

        /// <summary>
        /// This method is required because this method returns before Serialize completed.
        /// </summary>
        /// <param name="dictionary">IDictionary which contains key, value for serialization or cloning.</param>
        /// <param name="needValidationID">Represents whethere validationID is needed or not.</param>
        protected override void GetSaveDictionaryInternal(System.Collections.Generic.IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Reverse lookup in the map; when no key matches, the null key falls back to
            // "MouseEnter".
            string eventType = this.GestureTypeMap.FirstOrDefault(x => x.Value.Equals(this.SelectedGesture)).Key ?? "MouseEnter";
            dictionary.Add("EventType", eventType);

            // DelayTime is written only while the delay is enabled, which lets a reload restore
            // EnableDelay from whether the key is present.
            if (this.EnableDelay)
            {
                dictionary.Add("DelayTime", this.DelayTime);
            }

            // Only the first child node is treated as the target; with no children, nothing is
            // saved under "Target".
            var childNodes = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (childNodes?.Token != null)
            {
                dictionary.Add(
                    "Target",
                    (childNodes.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
                    childNodes.Token.GetSaveDictionary());
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Validate a token.
        /// </summary>
        /// <param name="errors">A list of validation errors.</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors);
            if (this.EnableDelay)
            {
                // The delay is checked only while enabled, so a disabled delay of 0 is not an
                // error.
                ValidateIntMin(this.DelayTime, 1, "DelayTime", ref errors);
            }

            // Check that selected object is allowed to use event by PropertySchema/Properties/Hover
            
            var objctToken = this.ParentNode.Children.FirstOrDefault()?.ToTokenNode().Token as ScreenObjectVariableToken;
            // Looks up the screen object whose name matches the selection. No match, or a first
            // child that is not an object variable, skips the hover check.
            var selectedObject = objctToken?.Objects.FirstOrDefault(x => x.Name.Equals(objctToken.SelectedObjectName));
            // Only a boxed false fails the check; a null or non-bool value is not reported.
            if (selectedObject != null && selectedObject.Properties["Hover"] is false)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOTALLOWHOVER", new object[] { selectedObject.Name }));
            }
        }
        #endregion
    }
}
