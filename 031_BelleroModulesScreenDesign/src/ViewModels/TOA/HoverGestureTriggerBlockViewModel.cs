/*
 * Hover trigger block built on the gesture base. It limits the gesture choices to entering and
 * exiting hover and always shows the delay field. Hold time stays hidden by the base default,
 * because this class does not override that flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using TriggerToken = Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens.HoverGestureTriggerToken;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class HoverGestureTriggerBlockViewModel : GestureTriggerBlockViewModelBase
    {
        public HoverGestureTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public override IEnumerable Gestures
        {
            get { return new List<GestureTypes> { GestureTypes.EnterHover, GestureTypes.ExitHover }.ToArray(); }
        }

        public override bool IsDelayTimeVisible { get; } = true;
    }
}
