/*
 * Shared base for gesture trigger blocks. Delay time, the delay switch, hold time and the selected
 * gesture are all read from the wrapped GestureTriggerTokenBase, and all but hold time are written
 * back to it. Subclasses supply the gesture list and the two visibility flags. When the token
 * reports a SelectedGesture change, both flags are raised again so bound controls query them
 * afresh.
 */
using System.Collections;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public abstract class GestureTriggerBlockViewModelBase : AbstractTriggerBlockViewModel
    {
        public GestureTriggerBlockViewModelBase(AbstractToken token) : base(token)
        {
        }

        public int DelayTime
        {
            get { return Model.DelayTime; }
            set { Model.DelayTime = value; }
        }

        public bool EnableDelay
        {
            get { return Model.EnableDelay; }
            set { Model.EnableDelay = value; }
        }

        public abstract IEnumerable Gestures { get; }

        public virtual int HoldTime
        {
            get { return Model.HoldTime; }
            // Assignments to HoldTime are ignored here, so the value shown always comes from the
            // token unless a subclass overrides the property.
            set
            {
            }
        }

        /// <summary>
        /// Both visibility flags are getter-only auto-properties with no initializer, so they stay
        /// false unless a subclass overrides them.
        /// </summary>
        public virtual bool IsDelayTimeVisible { get; }

        public virtual bool IsHoldTimeVisible { get; }

        public GestureTypes SelectedGesture
        {
            get { return Model.SelectedGesture; }
            set { Model.SelectedGesture = value; }
        }

        /// <summary>
        /// Changes to any other token property are ignored here, so nothing is raised for them.
        /// </summary>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Model.SelectedGesture))
            {
                OnPropertyChanged(nameof(IsHoldTimeVisible));
                OnPropertyChanged(nameof(IsDelayTimeVisible));
            }
        }

        protected GestureTriggerTokenBase Model
        {
            get { return GetModel<GestureTriggerTokenBase>(); }
        }
    }
}
