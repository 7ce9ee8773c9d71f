/*
 * Contract for text layout settings as a property-collection value; its ten properties equal the
 * TextLayoutPropertyKey strings, and two bulk setters group alignment with padding, and spacing
 * with direction, wrap and rich text.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface ITextLayout : IPropertyCollectionValue
    {
        #region Property
        int HorizontalAlignment { get; set; }
        int LineSpacing { get; set; }
        int Direction { get; set; }
        int PaddingBottom { get; set; }
        int PaddingLeft { get; set; }
        int PaddingRight { get; set; }
        int PaddingTop { get; set; }
        bool RichText { get; set; }
        int VerticalAlignment { get; set; }
        bool Wrap { get; set; }
        
        #endregion

        #region Method
        void AdaptToRange(int width, int height);
        /// <summary>
        /// Padding parameters come in left, top, right, bottom order, not the order of the
        /// properties above.
        /// </summary>
        void SetLayoutProperties(int horizontalAlign, int verticalAlign, int paddingLeft, int paddingTop, int paddingRight, int paddingBottom);
        void SetTextProperties(int lineSpace, int orient, bool wrap, bool rich);
        #endregion
    }
}
