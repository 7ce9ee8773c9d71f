/*
 * Exposes a blink operator token's two blink colours and its blink speed, each read and written
 * straight through to the token. It also offers the choice of speeds and fixed transparency
 * bounds. The speed list comes from the token type itself rather than from this block's token
 * instance.
 */
using System.Collections.Generic;
using Bellero.CommonControls;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public sealed class BlinkOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public BlinkOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable<BlinkSpeed> BlinkSpeeds =>
            BlinkOperatorToken.BlinkSpeeds;

        public ColorElement SelectedBlink1Color
        {
            get => Model.SelectedBlink1Color;
            set => Model.SelectedBlink1Color = value;
        }

        public ColorElement SelectedBlink2Color
        {
            get => Model.SelectedBlink2Color;
            set => Model.SelectedBlink2Color = value;
        }

        public BlinkSpeed SelectedBlinkSpeed
        {
            get => Model.SelectedBlinkSpeed;
            set => Model.SelectedBlinkSpeed = value;
        }

        /// <summary>
        /// The inclusive transparency range is fixed at 0 to 100 and is not taken from the token.
        /// </summary>
        public int TransparencyMax => 100;

        public int TransparencyMin => 0;

        private BlinkOperatorToken Model => GetModel<BlinkOperatorToken>();
    }
}
