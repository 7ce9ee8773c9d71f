/*
 * Implements the right-gesture trigger on top of GestureTriggerTokenBase, supplying the
 * name-to-gesture conversion, cloning, saving and validation. Gesture names are resolved through
 * GestureTypeMap, and an unknown name falls back to TouchAndHold. When saving, the selected
 * gesture is mapped back to an event name, and the saved entries also include the hold time, a
 * delay time for repeat gestures, and the first child as the target. Validation requires a
 * connected child and enforces minimum values for the delay and hold times, depending on which
 * gesture is selected.
 */
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Represents an RightTrigger token
    /// </summary>
    public class RightGestureTriggerToken : GestureTriggerTokenBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RightGestureTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data) => Type = TokenTypes.RightGestureTrigger;


        /// <summary>
        /// Clones this token
        /// </summary>
        /// <returns></returns>
        protected override GestureTriggerTokenBase CreateCloneInstance() =>
            new RightGestureTriggerToken(ParentNode, GetCloneDictionary());


        /// <summary>
        /// Converts a gesture name to a type
        /// </summary>
        /// <param name="gestureName"></param>
        /// <returns></returns>
        protected override GestureTypes GetGestureType(string gestureName)
        {
            // Any name that is not a key in GestureTypeMap resolves to TouchAndHold.
            var type = GestureTypes.TouchAndHold;
            if (GestureTypeMap.ContainsKey(gestureName))
            {
                type = GestureTypeMap[gestureName];
            }

            return type;
        }


        /// <summary>
        /// Generate the save dictionary
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="needValidationID"></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // This reverse lookup returns the first key whose value is the selected gesture. If no
            // key matches, the default pair's Key is null and "RightClick" is saved instead.
            var eventTypeName = GestureTypeMap.FirstOrDefault(x => x.Value.Equals(SelectedGesture)).Key ?? "RightClick";
            dictionary.Add("EventType", eventTypeName);
            dictionary.Add("HoldTime", HoldTime);

            // DelayTime is saved only for the three repeat gestures, and only while EnableDelay is
            // set.
            if (SelectedGesture == GestureTypes.TouchAndHoldRepeat || SelectedGesture == GestureTypes.TouchAndHoldSetRepeat || SelectedGesture == GestureTypes.TouchAndHoldToggleRepeat)
            {
                if (EnableDelay)
                {
                    dictionary.Add("DelayTime", DelayTime);
                }
            }

            // Only the first child is saved as the target. Its AbstractToken clone dictionary is
            // preferred over its plain save dictionary.
            var child = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
            if (child != null && child.Token != null)
            {
                dictionary.Add("Target", (child.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? child.Token.GetSaveDictionary());
            }
        }

        /// <summary>
        /// Validate this token
        /// </summary>
        /// <param name="errors"></param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // The result of this call is not used, so the delay and hold checks below run even
            // when no child is connected.
            ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors);
            if (EnableDelay)
            {
                // The delay must be at least 1 when EnableDelay is set, for every gesture other
                // than TouchAndHold and TouchAndHoldAsMonentary.
                if (SelectedGesture != GestureTypes.TouchAndHold && SelectedGesture != GestureTypes.TouchAndHoldAsMonentary)
                {
                    ValidateIntMin(DelayTime, 1, "DelayTime", ref errors);
                }
            }

            if (SelectedGesture == GestureTypes.TouchAndHoldSetRepeat)
            {
                // The 100 minimum for HoldTime applies only to TouchAndHoldSetRepeat.
                ValidateIntMin(HoldTime, 100, "HoldTime", ref errors);
            }
        }
    }
}
