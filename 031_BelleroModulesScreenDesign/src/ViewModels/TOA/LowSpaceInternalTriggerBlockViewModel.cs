/*
 * Low-space internal trigger block exposing one Space value. It is read from and written to the
 * wrapped LowSpaceInternalTriggerToken with no range check here.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class LowSpaceInternalTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        public LowSpaceInternalTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public int Space
        {
            get { return Model.Space; }
            set { Model.Space = value; }
        }

        private LowSpaceInternalTriggerToken Model
        {
            get { return GetModel<LowSpaceInternalTriggerToken>(); }
        }
    }
}
