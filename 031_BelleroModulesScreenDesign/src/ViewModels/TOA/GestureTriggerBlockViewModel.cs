/*
 * Backs the gesture trigger block. It narrows the gesture choices to five and decides which timing
 * fields the view shows for the selected gesture.
 */
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    ///     Represents GestureTrigger
    /// </summary>
    public class GestureTriggerBlockViewModel : GestureTriggerBlockViewModelBase
    {
        #region Constructors

        public GestureTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new array is built on each read, listing single click, double click, press, hold and
        /// release in that order.
        /// </summary>
        public override IEnumerable Gestures => new List<GestureTypes>
        {
            GestureTypes.SingleClick,
            GestureTypes.DoubleClick,
            GestureTypes.Pressed,
            GestureTypes.Hold,
            GestureTypes.Released
        }.ToArray();

        public override int HoldTime
        {
            get { return base.HoldTime; }
            set
            {
                // A hold time is stored only while Hold is the selected gesture. For any other
                // gesture the assignment is dropped, and the getter keeps returning the base
                // value.
                if (Model.SelectedGesture == GestureTypes.Hold)
                {
                    Model.HoldTime = value;
                }
            }
        }

        /// <summary>
        /// The delay field shows for double click, hold and press.
        /// </summary>
        public override bool IsDelayTimeVisible => SelectedGesture == GestureTypes.DoubleClick ||
                                                    SelectedGesture == GestureTypes.Hold ||
                                                    SelectedGesture == GestureTypes.Pressed;


        /// <summary>
        /// The hold-time field shows only for hold, which matches the setter above that stores a
        /// hold time only in that case.
        /// </summary>
        public override bool IsHoldTimeVisible => SelectedGesture == GestureTypes.Hold;

        #endregion
    }
}
