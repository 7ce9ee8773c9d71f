/*
 * Exposes an array copy token's two inner block widths and its length to the view, passing reads
 * and writes straight to the token. It also derives the canvas widths and the overall block width
 * from the inner widths.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// ViewModel for the Array to Array Copy block.
    /// </summary>
    public class ArrayCopyOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        // Don't want to introduce new extensibility because this is temporary at best.
        public int BlockWidth
        {
            get
            {
                // Recomputed on each read from the two canvas widths: with inner widths 100 and 80
                // the canvases are 112 and 92, which gives 112 + 92 + 350 = 554.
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
                // Always 12 more than the stored left inner width; RightCanvasWidth follows the
                // same rule.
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

        private ArrayCopyOperatorToken Model
        {
            get
            {
                // The cast throws InvalidCastException if the wrapped token is not an
                // ArrayCopyOperatorToken.
                return GetModel<ArrayCopyOperatorToken>();
            }
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="token">The token being modeled.</param>
        public ArrayCopyOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
