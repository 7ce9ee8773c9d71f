/*
 * Configures a gesture trigger block that is limited to five gestures. It also decides which
 * timing fields apply to the selected gesture. Hold time is stored only while Hold is selected,
 * and delay time applies to both swipes and to Hold.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class RightGestureTriggerBlockViewModel : GestureTriggerBlockViewModelBase
    {
        public RightGestureTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }

        /// <summary>
        /// A new array is built on each read, in the order listed.
        /// </summary>
        public override IEnumerable Gestures
            => new List<GestureTypes>()
            {
                GestureTypes.TouchDown,
                GestureTypes.SwipeLeft,
                GestureTypes.SwipeRight,
                GestureTypes.Hold,
                GestureTypes.TouchUp
            }.ToArray();

        public override int HoldTime
        {
            get => base.HoldTime;
            set
            {
                // For example, with TouchDown selected, setting 500 is silently dropped and the
                // getter keeps returning the base value.
                if (Model.SelectedGesture == GestureTypes.Hold)
                {
                    Model.HoldTime = value;
                }
            }
        }

        public override bool IsDelayTimeVisible =>
            SelectedGesture == GestureTypes.SwipeLeft
            || SelectedGesture == GestureTypes.Hold
            || SelectedGesture == GestureTypes.SwipeRight;

        public override bool IsHoldTimeVisible =>
            SelectedGesture == GestureTypes.Hold;
    }
}
