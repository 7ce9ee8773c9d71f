/*
 * Exposes an array set token's inner block widths and its length to the view, passing reads and
 * writes straight to the token, and derives the canvas and block widths from them.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ArraySetOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Don't want to introduce new extensibility because this is temporary at best.
        /// </summary>
        public int BlockWidth
        {
            get
            {
                // Recomputed on each read: with inner widths 60 and 40 the canvases are 72 and 52,
                // which gives 72 + 52 + 350 = 474.
                return LeftCanvasWidth + RightCanvasWidth + 350;
            }
        }

        public int LeftBlockWidth
        {
            get
            {
                return Model.LeftBlockWidth;
            }
            set
            {
                Model.LeftBlockWidth = value;
            }
        }

        public int LeftCanvasWidth
        {
            get
            {
                // Derived, not stored, so it follows the model's left inner width plus 12.
                return LeftBlockWidth + 12;
            }
        }

        public int Length
        {
            get
            {
                return Model.Length;
            }
            set
            {
                Model.Length = value;
            }
        }

        public int RightBlockWidth
        {
            get
            {
                return Model.RightBlockWidth;
            }
            set
            {
                Model.RightBlockWidth = value;
            }
        }

        public int RightCanvasWidth
        {
            get
            {
                return RightBlockWidth + 12;
            }
        }

        private ArraySetOperatorToken Model
        {
            get
            {
                // The cast throws InvalidCastException if the wrapped token is not an
                // ArraySetOperatorToken.
                return GetModel<ArraySetOperatorToken>();
            }
        }
        public ArraySetOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
