/*
 * Contract for a font that is also a property-collection value; its style is read through getters,
 * changed through Set methods, and it measures strings for layout.
 */
using System.Drawing;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IFont : IPropertyCollectionValue
    {
        #region Property
        bool Bold { get; }
        System.Windows.Media.FontFamily FontFamily { get; }
        bool Italic { get; }
        bool Shadow { get; }
        IBrush ShadowColor { get; }


        int Size { get; }

        int Type { get; set; }
        bool Underline { get; }
        bool Vertical { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// Measures text within a width and height box using layout options; availableWidth
        /// defaults to 0, because new int() is zero.
        /// </summary>
        Size GetTextSize(string text, int width, int height, 
                         ITextLayout txtOption, int availableWidth = new int()); 
                         
        /// <summary>
        /// Same measurement with an extra format code, matching the format argument of
        /// IGraphic2D.DrawTextEqualinterval.
        /// </summary>
        Size GetTextSizeEqualinterval(string text, int width, int height, 
                                      int format, ITextLayout txtOption, int availableWidth = new int());
        /// <summary>
        /// On a variable typed as IFont, GetType() binds to this int method instead of
        /// object.GetType; cast to object to get the runtime Type.
        /// </summary>
        int GetType();
        void SetAttribute(IPropertyCollectionCore attribute);
        void SetBold(bool isBold);
        void SetFamily(string family);
        void SetItalic(bool isItalic);
        void SetSize(int size);
        void SetType(int type, bool isVertical = false);
        void SetUnderline(bool isUnderline);
        #endregion
    }
}
